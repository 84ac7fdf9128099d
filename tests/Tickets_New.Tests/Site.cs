/*
 * Builds the site into a private temp folder, starts it with start.sh and waits until it answers
 * before any test runs. xUnit creates one instance for the "site" collection and disposes it after
 * that collection's tests, which kills the server and deletes the folder. Client gives each caller
 * its own cookie jar, so every client is a separate session. Post and SignedIn are the
 * form-posting helpers the test classes share.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace Tickets_New.Tests
{
    // The built site, copied to a temp folder and served by start.sh on a free port, for all the tests.
    public class Site : IDisposable
    {
        /// <summary>
        /// A new Guid per run keeps parallel or leftover runs from sharing a folder.
        /// </summary>
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "tickets_new_" + Guid.NewGuid().ToString("N"));
        private readonly Process server;

        public Site()
        {
            // The test assembly's base directory is five levels below the repository root that
            // holds src and start.sh.
            var root = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../.."));
            var source = Path.Combine(root, "src/Tickets_New");
            foreach (var file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
            {
                var relative = Path.GetRelativePath(source, file);
                // These paths are left out of the copy, so the running site starts without the
                // source folder's data file or uploaded files.
                if (relative.StartsWith("obj") || relative.StartsWith("node_modules") || relative.StartsWith("App_Data/Tickets.xml") || relative.StartsWith("App_Data/Uploads"))
                    continue;
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(Folder, relative)));
                File.Copy(file, Path.Combine(Folder, relative));
            }
            var port = FreePort();
            // start.sh gets the folder and the HTTP port and, as FreePort notes, also uses the
            // next port up.
            server = Process.Start(new ProcessStartInfo("sh", $"{root}/start.sh {Folder} {port}") { RedirectStandardOutput = true });
            BaseAddress = new Uri($"http://127.0.0.1:{port}/");
            using var client = new HttpClient();
            // The server is polled up to 120 times, 500 ms apart, about a minute in all.
            // Connection failures arrive as AggregateException from .Result and are ignored until
            // the tries run out.
            for (var tries = 0; tries < 120; tries++)
            {
                try
                {
                    if (client.GetAsync(BaseAddress).Result.IsSuccessStatusCode)
                        return;
                }
                catch (AggregateException)
                {
                }
                Thread.Sleep(500);
            }
            throw new TimeoutException("The site did not start.");
        }

        public Uri BaseAddress { get; }

        public HttpClient Client()
        {
            // Redirects are not followed, so tests can assert on 302 codes and Location headers,
            // and the cookie container keeps the session between calls.
            var handler = new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = false };
            return new HttpClient(handler) { BaseAddress = BaseAddress };
        }

        public static HttpResponseMessage Post(HttpClient client, string url, params string[] fields)
        {
            var form = new List<KeyValuePair<string, string>>();
            // Fields come as name, value pairs; an odd count throws on the last name when it reads
            // fields[i + 1].
            for (var i = 0; i < fields.Length; i += 2)
                form.Add(new KeyValuePair<string, string>(fields[i], fields[i + 1]));
            return client.PostAsync(url, new FormUrlEncodedContent(form)).Result;
        }

        public HttpClient SignedIn(string user, string password)
        {
            var client = Client();
            // Only a redirect means the login was accepted, because a refusal re-shows the form
            // with 200.
            Assert.Equal(HttpStatusCode.Redirect, Post(client, "Home/Login", "UserName", user, "Password", password).StatusCode);
            return client;
        }

        // A port that is free, with the next one (start.sh's FastCGI port) free as well.
        private static int FreePort()
        {
            while (true)
            {
                // Port 0 lets the system choose a free port, which is released at once and then
                // checked for a free neighbour.
                var listener = new TcpListener(IPAddress.Loopback, 0);
                listener.Start();
                var port = ((IPEndPoint)listener.LocalEndpoint).Port;
                listener.Stop();
                try
                {
                    var next = new TcpListener(IPAddress.Loopback, port + 1);
                    next.Start();
                    next.Stop();
                    // If port + 1 is taken, the SocketException is swallowed and the loop asks for
                    // another port.
                    return port;
                }
                catch (SocketException)
                {
                }
            }
        }

        public void Dispose()
        {
            // Kill(true) also stops the processes start.sh launched, not only the shell.
            server.Kill(true);
            server.WaitForExit();
            Directory.Delete(Folder, true);
        }
    }

    /// <summary>
    /// Tying Site to this collection means one server serves every test class marked
    /// [Collection("site")], and xUnit runs those classes one after another.
    /// </summary>
    [CollectionDefinition("site")]
    public class SiteCollection : ICollectionFixture<Site>
    {
    }
}
