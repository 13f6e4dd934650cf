// Stand-in for the outside statistics server that StatCommonSettings.ServiceSendUri names: an HttpListener on
// 127.0.0.1 that takes the senders' form POST "Request=<%-escaped Base64 of byte-inverted XML>&Version=1", undoes
// each step and keeps the <File ver><Item name value/> it got; the gzip item comes back unpacked.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Xml.Linq;

namespace StatReceiver
{
    public sealed class StatReceiver : IDisposable
    {
        private const string GzipItemName = "StatInGzipAndBase64Info";
        private readonly HttpListener _listener = new HttpListener();
        private readonly List<ReceivedStatFile> _files = new List<ReceivedStatFile>();

        /// <summary>
        /// Port 0 takes a free port of this machine.
        /// </summary>
        public StatReceiver(int port = 0)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Uri = new Uri($"http://127.0.0.1:{port}/");
            _listener.Prefixes.Add(Uri.ToString());
            _listener.Start();
            _listener.BeginGetContext(OnRequest, null);
        }

        public Uri Uri { get; }

        public IReadOnlyList<ReceivedStatFile> Files
        {
            get { lock (_files) return _files.ToList(); }
        }

        /// <summary>
        /// True once at least count files have come in.
        /// </summary>
        public bool WaitForFiles(int count, TimeSpan timeout)
        {
            var until = DateTime.UtcNow + timeout;
            lock (_files)
            {
                while (_files.Count < count)
                {
                    var left = until - DateTime.UtcNow;
                    if (left <= TimeSpan.Zero || !System.Threading.Monitor.Wait(_files, left))
                        return _files.Count >= count;
                }
                return true;
            }
        }

        private void OnRequest(IAsyncResult result)
        {
            HttpListenerContext context;
            try
            {
                context = _listener.EndGetContext(result);
                _listener.BeginGetContext(OnRequest, null);
            }
            catch (Exception) when (!_listener.IsListening)
            {
                return;
            }

            try
            {
                string body;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                    body = reader.ReadToEnd();
                var file = Decode(body);
                lock (_files)
                {
                    _files.Add(file);
                    System.Threading.Monitor.PulseAll(_files);
                }
                context.Response.StatusCode = 200;
            }
            catch (Exception)
            {
                context.Response.StatusCode = 400;
            }
            context.Response.Close();
        }

        private static ReceivedStatFile Decode(string body)
        {
            var form = body.Split('&').Select(pair => pair.Split(new[] { '=' }, 2))
                .ToDictionary(pair => pair[0], pair => Uri.UnescapeDataString(pair[1]));
            var xmlBytes = Convert.FromBase64String(form["Request"]).Select(b => (byte)(b ^ 255)).ToArray();
            var root = XDocument.Load(new MemoryStream(xmlBytes)).Root;
            if (root.Name != "File")
                throw new InvalidDataException("Корневой элемент не File");
            return new ReceivedStatFile
            {
                RequestVersion = form["Version"],
                Version = (string)root.Attribute("ver"),
                Items = root.Descendants("Item").Select(item => new ReceivedStatItem
                {
                    Name = (string)item.Attribute("name"),
                    Value = (string)item.Attribute("value"),
                    Content = (string)item.Attribute("name") == GzipItemName ? Gunzip((string)item.Attribute("value")) : null
                }).ToList()
            };
        }

        private static byte[] Gunzip(string base64)
        {
            using (var unpacked = new MemoryStream())
            {
                using (var gzip = new GZipStream(new MemoryStream(Convert.FromBase64String(base64)), CompressionMode.Decompress))
                    gzip.CopyTo(unpacked);
                return unpacked.ToArray();
            }
        }

        public void Dispose()
        {
            _listener.Close();
        }
    }

    public sealed class ReceivedStatFile
    {
        /// <summary>
        /// The form field Version beside Request.
        /// </summary>
        public string RequestVersion { get; set; }

        /// <summary>
        /// The ver attribute of File.
        /// </summary>
        public string Version { get; set; }

        public IReadOnlyList<ReceivedStatItem> Items { get; set; }
    }

    public sealed class ReceivedStatItem
    {
        public string Name { get; set; }

        public string Value { get; set; }

        /// <summary>
        /// The unpacked bytes of the gzip item; null for other items.
        /// </summary>
        public byte[] Content { get; set; }
    }
}
