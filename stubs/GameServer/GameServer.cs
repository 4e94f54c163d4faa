// Stand-in for the game's web services (ghosts.example, files.example, push.example): a small HTTP
// server on 127.0.0.1 that the game reaches through the standard http_proxy setting. It holds the
// ghost files in a folder and answers by path and query: the ghost lookup for a track, the ghost
// files under STORAGE/, the ghost upload and the push registration of a device token.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace GameServer
{
    public class GhostServer
    {
        static readonly Encoding Bytes = Encoding.GetEncoding("ISO-8859-1");
        readonly TcpListener listener;

        /// <summary>The ghost files, and devices.txt with the registered push tokens.</summary>
        public readonly string Folder;

        public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

        /// <summary>Listens on 127.0.0.1 at the port (0: any free one) until Stop.</summary>
        public GhostServer(int port, string folder)
        {
            Folder = Path.GetFullPath(folder);
            Directory.CreateDirectory(Folder);
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
        }

        public void Stop() { listener.Stop(); }

        void Accept()
        {
            while (true)
            {
                TcpClient client;
                try { client = listener.AcceptTcpClient(); }
                catch (Exception) { return; }
                ThreadPool.QueueUserWorkItem(_ => Serve(client));
            }
        }

        /// <summary>One request a connection: a proxy request names the whole URL, a direct one the path.</summary>
        void Serve(TcpClient client)
        {
            try
            {
                using (client)
                using (NetworkStream stream = client.GetStream())
                {
                    string[] request = ReadLine(stream).Split(' ');
                    var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    for (string line = ReadLine(stream); line.Length > 0; line = ReadLine(stream))
                    {
                        headers[line.Substring(0, line.IndexOf(':')).Trim()] = line.Substring(line.IndexOf(':') + 1).Trim();
                    }
                    if (headers.ContainsKey("Expect")) Write(stream, Bytes.GetBytes("HTTP/1.1 100 Continue\r\n\r\n"));
                    string length;
                    byte[] body = new byte[headers.TryGetValue("Content-Length", out length) ? int.Parse(length) : 0];
                    for (int read = 0, n = 1; read < body.Length && n > 0; read += n) n = stream.Read(body, read, body.Length - read);

                    string host;
                    var url = new Uri(new Uri("http://" + (headers.TryGetValue("Host", out host) ? host : "localhost")), request[1]);
                    int status = 200;
                    byte[] reply = Answer(url, headers, body, ref status);
                    Console.WriteLine(status + " " + request[0] + " " + url);
                    Write(stream, Bytes.GetBytes("HTTP/1.1 " + status + (status == 200 ? " OK" : " Not Found") + "\r\nContent-Length: " + reply.Length + "\r\nConnection: close\r\n\r\n"));
                    Write(stream, reply);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("request not served: " + e.Message);
            }
        }

        byte[] Answer(Uri url, Dictionary<string, string> headers, byte[] body, ref int status)
        {
            string name = Path.GetFileName(url.AbsolutePath);
            var query = new Dictionary<string, string>();
            foreach (string pair in url.Query.TrimStart('?').Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] kv = pair.Split(new[] { '=' }, 2);
                query[kv[0]] = kv.Length > 1 ? Uri.UnescapeDataString(kv[1]) : string.Empty;
            }
            string method;
            query.TryGetValue("method", out method);
            if (url.AbsolutePath.Contains("/STORAGE/") && File.Exists(Path.Combine(Folder, name)))
            {
                return File.ReadAllBytes(Path.Combine(Folder, name));
            }
            if (name == "client.php" && method == "GetUserByTrackName")
            {
                return Json(Lookup(query.ContainsKey("trackName") ? query["trackName"] : string.Empty));
            }
            if (name == "client.php" && method == "FileUpload")
            {
                return Json(Store(headers.ContainsKey("Content-Type") ? headers["Content-Type"] : string.Empty, body));
            }
            if (name == "client.php" && method == "DeviceInfo" && query.ContainsKey("DeviceTokenID"))
            {
                File.AppendAllText(Path.Combine(Folder, "devices.txt"), query["Platform"] + " " + query["GameID"] + " " + query["DeviceTokenID"] + "\n");
                return Json(new[] { "status", "success" });
            }
            status = 404;
            return Bytes.GetBytes("not found: " + url.PathAndQuery);
        }

        /// <summary>The three newest ghost files whose track is the one asked for, or a failure.</summary>
        string[] Lookup(string track)
        {
            var names = new List<string>();
            foreach (string file in Directory.GetFiles(Folder, "*.xml").OrderByDescending(File.GetLastWriteTimeUtc))
            {
                XElement element = null;
                try { element = XDocument.Parse(File.ReadAllText(file)).Root.Element("track"); }
                catch (Exception) { }
                if (element != null && element.Value == track && names.Count < 3) names.Add(Path.GetFileName(file));
            }
            if (names.Count < 3) return new[] { "status", "failure", "message", names.Count + " ghosts for " + track };
            return new[] { "status", "success", "name1", names[0], "name2", names[1], "name3", names[2] };
        }

        /// <summary>Keeps the multipart field "file" under its own file name.</summary>
        string[] Store(string contentType, byte[] body)
        {
            int at = contentType.IndexOf("boundary=");
            string form = Bytes.GetString(body);
            string boundary = "--" + (at < 0 ? "-" : contentType.Substring(at + 9).Trim('"'));
            foreach (string part in form.Split(new[] { boundary }, StringSplitOptions.None))
            {
                int end = part.IndexOf("\r\n\r\n");
                int named = part.IndexOf("name=\"file\"; filename=\"");
                if (end < 0 || named < 0 || named > end) continue;
                int start = named + "name=\"file\"; filename=\"".Length;
                string name = Path.GetFileName(part.Substring(start, part.IndexOf('"', start) - start));
                File.WriteAllBytes(Path.Combine(Folder, name), Bytes.GetBytes(part.Substring(end + 4, part.Length - end - 6)));
                return new[] { "status", "success", "name", name };
            }
            return new[] { "status", "failure", "message", "no file" };
        }

        static byte[] Json(string[] pairs)
        {
            var items = new List<string>();
            for (int i = 0; i < pairs.Length; i += 2) items.Add("\"" + pairs[i] + "\":\"" + pairs[i + 1] + "\"");
            return Encoding.UTF8.GetBytes("{" + string.Join(",", items) + "}");
        }

        static string ReadLine(Stream stream)
        {
            var line = new StringBuilder();
            for (int b = stream.ReadByte(); b >= 0 && b != '\n'; b = stream.ReadByte())
            {
                if (b != '\r') line.Append((char)b);
            }
            return line.ToString();
        }

        static void Write(Stream stream, byte[] data) { stream.Write(data, 0, data.Length); }
    }

    public static class Program
    {
        /// <summary>GameServer.exe PORT [FOLDER]: serves until stopped (Ctrl-C).</summary>
        public static void Main(string[] args)
        {
            var server = new GhostServer(args.Length > 0 ? int.Parse(args[0]) : 8080, args.Length > 1 ? args[1] : "server-data");
            Console.WriteLine("Game server stand-in on http://127.0.0.1:" + server.Port + ", ghost files in " + server.Folder);
            Console.WriteLine("Start the game with http_proxy=http://127.0.0.1:" + server.Port);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
