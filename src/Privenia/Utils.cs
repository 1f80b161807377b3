using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;

namespace Privenia
{
    // helpers; the ones named Safe... never throw, SafeUrlGetToTempFile aside
    public static partial class Utils
    {
        public static String AppVer()
        {
            return typeof(Utils).Assembly.GetName().Version.ToString();
        }

        // compares dotted version numbers part by part, a missing part counting as 0
        public static bool ProgramVersionGreater(String ver1, String ver2)
        {
            String[] parts1 = ver1.Split('.');
            String[] parts2 = ver2.Split('.');
            int n = Math.Max(parts1.Length, parts2.Length);
            for (int i = 0; i < n; i++)
            {
                int p1 = VersionPart(parts1, i);
                int p2 = VersionPart(parts2, i);
                if (p1 != p2)
                    return p1 > p2;
            }
            return false;
        }

        static int VersionPart(String[] parts, int i)
        {
            int n = 0;
            if (i < parts.Length)
                Int32.TryParse(parts[i], out n);
            return n;
        }

        // Item1 is the body as text, Item2 its bytes; both are null when the request failed
        public static Tuple<String, byte[]> SafeUrlGet(String url)
        {
            try
            {
                using (WebClient client = new WebClient())
                {
                    byte[] body = client.DownloadData(url);
                    return Tuple.Create(Encoding.UTF8.GetString(body), body);
                }
            }
            catch (Exception)
            {
                return Tuple.Create<String, byte[]>(null, null);
            }
        }

        // downloads to a new file in dir and returns its path; throws when the download fails
        public static String SafeUrlGetToTempFile(String url, String dir)
        {
            String path = Path.Combine(dir, Path.GetRandomFileName());
            try
            {
                using (WebClient client = new WebClient())
                {
                    client.DownloadFile(url, path);
                }
                return path;
            }
            catch
            {
                SafeFileDelete(path);
                throw;
            }
        }

        // the file at path appears only when the whole download succeeded
        public static bool SafeUrlGetToFileAtomic(String url, String path)
        {
            try
            {
                String tmpPath = SafeUrlGetToTempFile(url, Path.GetDirectoryName(Path.GetFullPath(path)));
                SafeFileDelete(path);
                File.Move(tmpPath, path);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        // null when the file can't be read
        public static String SafeReadUtf8FromFile(String path)
        {
            try
            {
                return File.ReadAllText(path, Encoding.UTF8);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static bool SafeWriteStringToFileAsUtf8(String path, String s)
        {
            try
            {
                File.WriteAllText(path, s, Encoding.UTF8);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static void SafeFileDelete(String path)
        {
            try
            {
                File.Delete(path);
            }
            catch (Exception)
            {
            }
        }

        public static String Plural(String word, int n)
        {
            return n == 1 ? word : word + "s";
        }

        // opens a URL or a file the way the shell does
        public static void SafeLaunchUrl(String urlOrPath)
        {
            try
            {
                Process.Start(urlOrPath);
            }
            catch (Exception)
            {
            }
        }

        public static String SanitizeForFileName(String s)
        {
            foreach (char c in Path.GetInvalidFileNameChars())
                s = s.Replace(c, '_');
            return s;
        }

        // "jpg" for http://host/dir/a_o.jpg?x=1
        public static String FileExtenstionFromUrl(String url)
        {
            return Path.GetExtension(new Uri(url).AbsolutePath).TrimStart('.');
        }
    }
}
