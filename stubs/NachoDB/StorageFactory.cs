// Stand-in for the NachoDB library: only the members that Fotofi calls.
namespace NachoDB
{
    public static class StorageFactory
    {
        public static Storage CreateStorage()
        {
            return new Storage();
        }
    }
}
