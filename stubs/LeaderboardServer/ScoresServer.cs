// Stand-in for the game's scores server (scores.php): a plain HTTP server on 127.0.0.1 that the
// app reaches as its HTTP proxy, so it answers for any host. It decrypts the "data" parameter with
// the app's AES key and IV, checks the secret and keeps the scores in memory.
// Usage: dotnet run --project stubs/LeaderboardServer -- PORT
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace FindTheCat.LeaderboardServer
{
    /// <summary>
    /// Listens on the loopback address and serves each accepted connection on its own task, reading
    /// any number of request lines on it, skipping their headers and answering each with a
    /// length-prefixed JSON body so the client can reuse the connection. Answer takes the "data"
    /// query parameter, URL-unescapes it, base64-decodes it and AES-decrypts it with the fixed key
    /// and IV, then splits it into name=value pairs. A wrong secret or any other failure becomes a
    /// 400 carrying the exception message. Otherwise, under a lock on the list, "add" stores the
    /// pairs, "view" returns one level's rows ranked by ascending score, and "update" renames every
    /// row of a device.
    /// </summary>
    public class ScoresServer : IDisposable
    {
        // The same placeholders as FindTheCat.Droid.Crypto and Leaderboards.
        private const string AesKey = "YOUR_LEADERBOARD_AES_KEY_32BYTES";
        private const string AesIV = "YOUR_AES_IV_16_B";
        private const string Secret = "YOUR_LEADERBOARD_SECRET";

        private readonly TcpListener listener;
        private readonly List<Dictionary<string, string>> scores = new List<Dictionary<string, string>>();

        /// <summary>Every request received, decrypted ("id=add&amp;name=..."), for whoever runs the server.</summary>
        public List<string> Requests { get; } = new List<string>();

        public ScoresServer(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            Task.Run(AcceptLoop);
        }

        public int Port { get; private set; }

        /// <summary>Connections accepted; a client that closes its responses reuses one (keep-alive, as a web server does).</summary>
        public int Connections { get; private set; }

        public static void Main(string[] args)
        {
            using (var server = new ScoresServer(args.Length > 0 ? int.Parse(args[0]) : 8080))
            {
                Console.WriteLine("scores server on 127.0.0.1:" + server.Port);
                Thread.Sleep(Timeout.Infinite);
            }
        }

        private async Task AcceptLoop()
        {
            while (true)
            {
                TcpClient client;
                try { client = await listener.AcceptTcpClientAsync(); }
                catch (Exception) { return; }
                Connections++;
                _ = Task.Run(() => Serve(client));
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            using (var stream = client.GetStream())
            {
                var reader = new StreamReader(stream, Encoding.ASCII);
                string requestLine;
                while ((requestLine = reader.ReadLine()) != null)
                {
                    while (!string.IsNullOrEmpty(reader.ReadLine())) { }
                    int status = 200;
                    string body;
                    try { body = Answer(requestLine.Split(' ')[1]); }
                    catch (Exception e)
                    {
                        status = 400;
                        body = e.Message;
                    }
                    var bytes = Encoding.UTF8.GetBytes(body);
                    var head = string.Format("HTTP/1.1 {0} {1}\r\nContent-Type: application/json\r\nContent-Length: {2}\r\n\r\n", status, status == 200 ? "OK" : "Bad Request", bytes.Length);
                    stream.Write(Encoding.ASCII.GetBytes(head));
                    stream.Write(bytes);
                }
            }
        }

        private string Answer(string target)
        {
            var query = target.Substring(target.IndexOf('?') + 1).Split('&').Select(p => p.Split('=', 2)).First(p => p[0] == "data")[1];
            var text = Decrypt(Uri.UnescapeDataString(query));
            var values = text.Split('&').Select(p => p.Split('=', 2)).ToDictionary(p => p[0], p => p.Length > 1 ? p[1] : "");
            if (values.GetValueOrDefault("secret") != Secret)
                throw new InvalidDataException("wrong secret");
            lock (scores)
            {
                Requests.Add(text.Substring(text.IndexOf("&id=") + 1));
                switch (values["id"])
                {
                    case "add":
                        scores.Add(values);
                        return "OK";
                    case "view":
                        int rank = 0;
                        return JsonSerializer.Serialize(scores.Where(s => s["level"] == values["level"]).OrderBy(s => int.Parse(s["score"]))
                            .Select(s => new { no = ++rank, deviceid = s["deviceid"], name = s["name"], score = int.Parse(s["score"]), country = int.Parse(s["country"]) }));
                    case "update":
                        foreach (var row in scores.Where(s => s["deviceid"] == values["deviceid"]))
                        {
                            row["name"] = values["name"];
                            row["country"] = values["country"];
                        }
                        return "OK";
                    default:
                        throw new InvalidDataException("unknown id");
                }
            }
        }

        private static string Decrypt(string base64)
        {
            using (var aes = Aes.Create())
            {
                aes.Key = Encoding.UTF8.GetBytes(AesKey);
                aes.IV = Encoding.UTF8.GetBytes(AesIV);
                var bytes = Convert.FromBase64String(base64);
                using (var decryptor = aes.CreateDecryptor())
                    return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(bytes, 0, bytes.Length));
            }
        }

        public void Dispose()
        {
            listener.Stop();
        }
    }
}
