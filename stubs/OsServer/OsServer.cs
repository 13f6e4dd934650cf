// Stand-in for the outside online service ("OS", editor and document storage) that 154_ExternalServiceServices calls:
// an ASP.NET Core server on 127.0.0.1 serving the routes 154 calls with the bodies it sends and reads. It answers the
// reachability pings (HEAD), signs in any non-empty login with a session token that its other API routes require (header
// Session-token), hands out one-time codes for the editor, keeps uploaded containers (meta.xml naming the main file),
// turns an upload into a draft document of a package chain, gives the document back on download as a container with its
// meta.xml, gives its attributes (no comment, the time it was imported as its last change), and answers the editor's login link with a redirect to the page
// it names.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace OsServer
{
    public sealed class OsServer : IDisposable
    {
        private static readonly XNamespace Meta = "http://api-invoice.jalmevo.ru/meta";
        private readonly WebApplication _app;
        private readonly ConcurrentDictionary<string, string> _sessions = new();
        private readonly ConcurrentDictionary<string, string> _codes = new();
        private readonly ConcurrentDictionary<Guid, byte[]> _uploads = new();
        private readonly ConcurrentDictionary<Guid, Document> _documents = new();

        /// <summary>
        /// Port 0 takes a free port of this machine.
        /// </summary>
        public OsServer(int port = 0)
        {
            var builder = WebApplication.CreateSlimBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.UseKestrel(o => o.Listen(IPAddress.Loopback, port));
            _app = builder.Build();
            _app.Use(RequireSession);

            _app.MapMethods("/", new[] { "HEAD" }, () => Results.Ok());
            _app.MapMethods("/swagger", new[] { "HEAD" }, () => Results.Ok());
            _app.MapPost("/api/v1/auth/login", (LoginRequest request) =>
            {
                if (string.IsNullOrEmpty(request?.UserName))
                    return Results.Unauthorized();
                var token = Guid.NewGuid().ToString("N");
                _sessions[token] = request.UserName;
                return Results.Json(new { token });
            });
            _app.MapPost("/api/v1/desktop/authCode", (HttpRequest request) =>
            {
                var code = Guid.NewGuid().ToString("N");
                _codes[code] = _sessions[request.Headers["Session-token"].ToString()];
                return Results.Json(new { code, expireDate = DateTime.Now.AddMinutes(5) });
            });
            _app.MapGet("/referentLogin", (string code, string redirectUrl) =>
                code != null && _codes.TryRemove(code, out _) ? Results.Redirect(redirectUrl) : Results.Unauthorized());
            _app.MapGet("/document/{id:guid}", (Guid id) =>
                _documents.Values.FirstOrDefault(q => q.DocumentId == id) is { } document
                    ? Results.Text("Редактор документа " + document.MainName)
                    : Results.NotFound());

            _app.MapPost("/api/v1/import/upload", async (HttpRequest request) =>
            {
                var file = (await request.ReadFormAsync()).Files["file"];
                if (file == null)
                    return Results.BadRequest("No file");
                using var content = new MemoryStream();
                await file.CopyToAsync(content);
                var id = Guid.NewGuid();
                _uploads[id] = content.ToArray();
                return Results.Json(id);
            });
            _app.MapPost("/api/v1/documents/importDraft", (Guid importItemIds, bool keepOriginalFileName) =>
            {
                if (!_uploads.TryGetValue(importItemIds, out var upload))
                    return Results.NotFound();
                Document document;
                try
                {
                    document = ReadUpload(upload);
                }
                catch (Exception e) when (e is InvalidDataException or System.Xml.XmlException)
                {
                    return Results.BadRequest(e.Message);
                }
                _documents[document.PackageChainId] = document;
                return Results.Json(new[]
                {
                    new { document.PackageChainId, document.DocumentId, RedirectUrl = "%2fdocument%2f" + document.DocumentId }
                });
            });
            _app.MapGet("/api/v1/desktop/download", (Guid? packageChainId) =>
                packageChainId.HasValue && _documents.TryGetValue(packageChainId.Value, out var document)
                    ? Results.Bytes(Package(document), "application/zip")
                    : Results.NotFound());
            _app.MapGet("/api/v1/documents/getAttributes", (Guid packageChainId, Guid documentId) =>
                _documents.TryGetValue(packageChainId, out var document) && document.DocumentId == documentId
                    ? Results.Json(new
                    {
                        Data = new { Attributes = new { CommentAttr = (string)null, LastChanged = document.LastChanged } },
                        Success = true
                    })
                    : Results.NotFound());

            _app.StartAsync().GetAwaiter().GetResult();
            var address = _app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
            Uri = new Uri(address.TrimEnd('/') + "/");
        }

        public Uri Uri { get; }

        public void Dispose()
        {
            _app.StopAsync().GetAwaiter().GetResult();
            _app.DisposeAsync().AsTask().GetAwaiter().GetResult();
        }

        private Task RequireSession(HttpContext context, Func<Task> next)
        {
            if (!context.Request.Path.StartsWithSegments("/api") || context.Request.Path.StartsWithSegments("/api/v1/auth") ||
                _sessions.ContainsKey(context.Request.Headers["Session-token"].ToString()))
                return next();
            context.Response.StatusCode = StatusCodes.Status401Unauthorized;
            return Task.CompletedTask;
        }

        /// <summary>
        /// The uploaded container: meta.xml names the main file by its entry path.
        /// </summary>
        private static Document ReadUpload(byte[] upload)
        {
            using var archive = new ZipArchive(new MemoryStream(upload), ZipArchiveMode.Read);
            var metaEntry = archive.GetEntry("meta.xml") ?? throw new InvalidDataException("meta.xml is not in the container");
            XDocument meta;
            using (var metaStream = metaEntry.Open())
                meta = XDocument.Load(metaStream);
            var path = meta.Descendants(Meta + "MainImage").Select(q => (string)q.Attribute("Path")).FirstOrDefault()
                       ?? throw new InvalidDataException("meta.xml names no main file");
            var mainEntry = archive.GetEntry(path) ?? throw new InvalidDataException(path + " is not in the container");
            using var main = new MemoryStream();
            using (var mainStream = mainEntry.Open())
                mainStream.CopyTo(main);
            return new Document
            {
                PackageChainId = Guid.NewGuid(),
                DocumentId = Guid.NewGuid(),
                MainName = path.Split('\\', '/').Last(),
                Main = main.ToArray(),
                LastChanged = DateTime.Now
            };
        }

        /// <summary>
        /// The document as the service exports it: meta.xml and the main file beside it.
        /// </summary>
        private static byte[] Package(Document document)
        {
            var path = document.DocumentId + "/" + document.MainName;
            var meta = new XDocument(new XElement(Meta + "ContainerDescription",
                new XAttribute("RequestDateTime", DateTime.Now.ToString("s")),
                new XElement(Meta + "DocFlow", new XElement(Meta + "Documents", new XElement(Meta + "Document",
                    new XElement(Meta + "Files", new XElement(Meta + "MainImage", new XAttribute("Path", path))))))));
            using var zip = new MemoryStream();
            using (var archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
            {
                using (var metaStream = archive.CreateEntry("meta.xml").Open())
                    meta.Save(metaStream);
                using var mainStream = archive.CreateEntry(path).Open();
                mainStream.Write(document.Main);
            }
            return zip.ToArray();
        }

        private sealed class Document
        {
            public Guid PackageChainId { get; init; }

            public Guid DocumentId { get; init; }

            public string MainName { get; init; }

            public byte[] Main { get; init; }

            public DateTime LastChanged { get; init; }
        }

        public sealed class LoginRequest
        {
            public string UserName { get; set; }

            public string Password { get; set; }
        }
    }
}
