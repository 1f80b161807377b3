// Stand-in for the NachoDB library: only the members that Fotofi calls.
// The objects that Root reaches are kept in one JSON file, written whole on each Commit().
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace NachoDB
{
    public class Storage
    {
        String path;

        // when false, only Persistent objects may be stored; when true, other objects are stored inside the record that holds them
        public bool SerializeTransientObjects { get; set; }

        public object Root { get; set; }

        public void Open(String path)
        {
            this.path = path;
            Root = null;
            if (File.Exists(path))
                Root = JsonConvert.DeserializeObject(File.ReadAllText(path), Settings());
        }

        // the stand-in's indexes are all unique: one value for each key
        public Index<K, V> CreateIndex<K, V>(bool unique) where V : class
        {
            return new Index<K, V>();
        }

        public void Commit()
        {
            String tmpPath = path + ".tmp";
            File.WriteAllText(tmpPath, JsonConvert.SerializeObject(Root, typeof(object), Settings()));
            if (File.Exists(path))
                File.Replace(tmpPath, path, null);
            else
                File.Move(tmpPath, path);
        }

        public void Close()
        {
            Commit();
            Root = null;
            path = null;
        }

        JsonSerializerSettings Settings()
        {
            JsonSerializerSettings settings = new JsonSerializerSettings();
            settings.TypeNameHandling = TypeNameHandling.Auto;
            // an object reached twice is stored once and comes back as one object
            settings.PreserveReferencesHandling = PreserveReferencesHandling.Objects;
            settings.ContractResolver = new FieldsResolver(SerializeTransientObjects);
            return settings;
        }

        // stores the fields of objects, public and private, as an object database does
        class FieldsResolver : DefaultContractResolver
        {
            bool serializeTransientObjects;

            public FieldsResolver(bool serializeTransientObjects)
            {
                this.serializeTransientObjects = serializeTransientObjects;
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                if (!serializeTransientObjects && !typeof(Persistent).IsAssignableFrom(objectType))
                    throw new InvalidOperationException(String.Format("{0} is not Persistent and SerializeTransientObjects is off", objectType));
                return base.CreateObjectContract(objectType);
            }

            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                List<MemberInfo> fields = new List<MemberInfo>();
                for (Type type = objectType; type != null; type = type.BaseType)
                    fields.AddRange(type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
                return fields;
            }

            protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
            {
                return base.CreateProperties(type, MemberSerialization.Fields);
            }
        }
    }
}
