/*
 * Tests version comparison, extension parsing and the download helpers. The download test runs a
 * local HttpListener on a free loopback port, with a background loop that serves one known path
 * and answers 404 to anything else.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Privenia;
using Xunit;

namespace Fotofi.Tests
{
    public class UtilsTests
    {
        [Fact]
        public void ProgramVersionGreaterComparesPartByPart()
        {
            // Parts compare as numbers, so 10 beats 9; "1.0" against "1" is not greater because
            // the missing part counts as 0, and equal versions give false.
            Assert.True(Utils.ProgramVersionGreater("1.10", "1.9"));
            Assert.True(Utils.ProgramVersionGreater("2", "1.9.9"));
            Assert.True(Utils.ProgramVersionGreater("1.0.0.1", "1.0"));
            Assert.False(Utils.ProgramVersionGreater("1.9", "1.10"));
            Assert.False(Utils.ProgramVersionGreater("1.0", "1"));
            Assert.False(Utils.ProgramVersionGreater("1.0.0.0", "1.0.0.0"));
        }

        [Fact]
        public void FileExtenstionFromUrlIgnoresTheQuery()
        {
            // The query is dropped because the extension is taken from the URL's AbsolutePath.
            Assert.Equal("jpg", Utils.FileExtenstionFromUrl("https://127.0.0.1/2/123_abc_o.jpg?x=1"));
            Assert.Equal("png", Utils.FileExtenstionFromUrl("https://127.0.0.1/2/123_abc_o.png"));
        }

        [Fact]
        public void DownloadsGiveTheBodyOrFailCleanly()
        {
            // Binding to port 0 lets the system pick a free port, which is read and then released
            // for the HttpListener to take.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            String baseUrl = String.Format("http://127.0.0.1:{0}/", port);
            String dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(baseUrl);
            listener.Start();
            // Serve runs off the test thread because GetContext blocks until a request arrives.
            Task.Run(() => Serve(listener));
            try
            {
                var response = Utils.SafeUrlGet(baseUrl + "photo.jpg");
                Assert.NotNull(response.Item2);
                Assert.Equal("photo body", response.Item1);
                // A 404 makes WebClient throw, so SafeUrlGet returns a pair of nulls.
                Assert.Null(Utils.SafeUrlGet(baseUrl + "missing.jpg").Item2);

                String path = Path.Combine(dir, "photo.jpg");
                Assert.True(Utils.SafeUrlGetToFileAtomic(baseUrl + "photo.jpg", path));
                Assert.Equal("photo body", File.ReadAllText(path));
                File.Delete(path);
                Assert.False(Utils.SafeUrlGetToFileAtomic(baseUrl + "missing.jpg", path));
                // The failed download removed its temporary file and left no file at path, so the
                // directory is empty.
                Assert.Empty(Directory.GetFiles(dir));
            }
            finally
            {
                // Closing the listener makes the waiting GetContext throw, which ends Serve.
                listener.Close();
                Directory.Delete(dir, true);
            }
        }

        // answers photo.jpg with a body and anything else with 404, until the listener is closed
        static void Serve(HttpListener listener)
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    // GetContext throws once the listener is closed, and this is the loop's only
                    // return.
                    return;
                }
                if (context.Request.Url.AbsolutePath == "/photo.jpg")
                {
                    byte[] body = Encoding.UTF8.GetBytes("photo body");
                    context.Response.OutputStream.Write(body, 0, body.Length);
                }
                else
                {
                    context.Response.StatusCode = 404;
                }
                // Closing the response sends it, with the default 200 status for photo.jpg.
                context.Response.Close();
            }
        }
    }
}
