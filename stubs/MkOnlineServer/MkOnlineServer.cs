// Stand-in for the outside MK-Online checking service that 126_OnlineMkProxyApi calls: an ASP.NET Core server on
// 127.0.0.1 serving the auth, version, batch check and content storage routes with the contracts of 079 and 171. It
// signs in any non-empty login/password pair with a bearer token that the other routes require, keeps uploaded content
// (gzip, checked against the declared size and SHA-256), checks each posted batch (BatchChecker) and hands the result
// out by message id.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using ApiContract.Common.Model;
using MitaTro.Contracts.Base;
using MitaTro.Contracts.Resp;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using OnlineFc.Contract.Auth.Req;
using OnlineFc.Contract.Auth.Req.Base;
using OnlineFc.Contract.Auth.Res;
using OnlineFc.Contract.Enums;
using OnlineFc.Contract.Response;

namespace MkOnlineServer
{
    public sealed class MkOnlineServer : IDisposable
    {
        private static readonly TimeSpan TokenLife = TimeSpan.FromHours(1);
        private readonly WebApplication _app;
        private readonly DateTime _versionTime = DateTime.UtcNow;
        private readonly ConcurrentDictionary<string, DateTime> _tokens = new();
        private readonly ConcurrentDictionary<string, string> _refreshTokens = new();
        private readonly ConcurrentDictionary<string, (string Name, string Hash, byte[] Content)> _storage = new();
        private readonly ConcurrentDictionary<Guid, string> _results = new();
        private int _batchesChecked;

        /// <summary>
        /// Port 0 takes a free port of this machine.
        /// </summary>
        public MkOnlineServer(int port = 0)
        {
            var builder = WebApplication.CreateSlimBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.UseKestrel(o => o.Listen(IPAddress.Loopback, port));
            _app = builder.Build();
            _app.Use(RequireToken);

            _app.MapGet("/api/auth/test", () => Results.Ok());
            _app.MapPost("/api/auth/Authorize", (AuthRequest request) => SignIn(request));
            _app.MapPost("/api/auth/AuthorizeByList", (AuthByOneOfManyLogin request) =>
                SignIn(request.AuthInfo?.FirstOrDefault(q => !string.IsNullOrEmpty(q.Login) && !string.IsNullOrEmpty(q.Password))));
            _app.MapPost("/api/auth/RefreshToken", (RefreshTokenRequest request) =>
            {
                if (request.RefreshToken == null || !_refreshTokens.TryRemove(request.RefreshToken, out var login))
                    return Error(StatusCodes.Status400BadRequest, (int)OnlineFcApiErrorDesc.BadAcessOrRefreshToken, "Unknown refresh token");
                if (request.AcessToken != null) _tokens.TryRemove(request.AcessToken, out _);
                return Issue(login);
            });

            _app.MapGet("/api/OnlineFcVersion/get_fc_version", () =>
                Results.Json(new VersionInfoResponse { Version = BatchChecker.Version, TimeOfAdd = _versionTime }));
            _app.MapPost("/api/OnlineFc/validateBatch", (HttpRequest request) => Validate(request));
            _app.MapPost("/api/OnlineFc/validateBatch2", (HttpRequest request) => Validate(request));
            _app.MapGet("/api/OnlineFc/get_result", (string messageId) =>
            {
                if (!Guid.TryParse(messageId, out var id))
                    return Error(StatusCodes.Status400BadRequest, (int)OnlineFcApiErrorDesc.BadInputData, "messageId is not a Guid");
                return _results.TryGetValue(id, out var result)
                    ? Results.Json(new CheckResultResponse { MessageId = id, Result = result })
                    : Error(StatusCodes.Status404NotFound, (int)OnlineFcApiErrorDesc.DataNotEnabled, "No result for " + id);
            });

            _app.MapPost("/api/mitatro/storage", Store);
            _app.MapGet("/api/mitatro/info/exist", (string contentName, string contentHash) =>
            {
                var found = _storage.FirstOrDefault(q => q.Value.Name == contentName &&
                                                         string.Equals(q.Value.Hash, contentHash, StringComparison.OrdinalIgnoreCase));
                return Results.Json(new ContentExistWithIdResponse { Exist = found.Key != null, InternalContentId = found.Key });
            });

            _app.StartAsync().GetAwaiter().GetResult();
            var address = _app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
            Uri = new Uri(address.TrimEnd('/') + "/");
        }

        public Uri Uri { get; }

        /// <summary>
        /// Batches taken for checking so far.
        /// </summary>
        public int BatchesChecked => Volatile.Read(ref _batchesChecked);

        public void Dispose()
        {
            _app.StopAsync().GetAwaiter().GetResult();
            _app.DisposeAsync().AsTask().GetAwaiter().GetResult();
        }

        private Task RequireToken(HttpContext context, Func<Task> next)
        {
            if (context.Request.Path.StartsWithSegments("/api/auth")) return next();
            var header = context.Request.Headers.Authorization.ToString();
            if (header.StartsWith("Bearer ", StringComparison.Ordinal) &&
                _tokens.TryGetValue(header.Substring(7), out var expires) && expires > DateTime.UtcNow)
                return next();
            return Error(StatusCodes.Status401Unauthorized, (int)OnlineFcApiErrorDesc.BadValidToken, "No valid bearer token").ExecuteAsync(context);
        }

        private IResult SignIn(AuthRequestBase pair)
        {
            if (pair == null || string.IsNullOrEmpty(pair.Login) || string.IsNullOrEmpty(pair.Password))
                return Error(StatusCodes.Status400BadRequest, (int)OnlineFcApiErrorDesc.BadLoginOrPassword, "No login with a password");
            return Issue(pair.Login);
        }

        private IResult Issue(string login)
        {
            var token = Guid.NewGuid().ToString("N");
            var refresh = Guid.NewGuid().ToString("N");
            var expires = DateTime.UtcNow + TokenLife;
            _tokens[token] = expires;
            _refreshTokens[refresh] = login;
            return Results.Json(new AuthByManyResult
            {
                AuthSuccessLogin = login,
                AuthToken = token,
                RefreshToken = refresh,
                TokenExpireTime = expires.ToString("o")
            });
        }

        private async Task<IResult> Validate(HttpRequest request)
        {
            using var body = new MemoryStream();
            await request.Body.CopyToAsync(body);
            string result;
            try
            {
                result = BatchChecker.Check(body, id => id != null && _storage.TryGetValue(id, out var stored) ? stored.Content : null);
            }
            catch (InvalidDataException e)
            {
                return Error(StatusCodes.Status400BadRequest, (int)OnlineFcApiErrorDesc.BadInputData, e.Message);
            }

            Interlocked.Increment(ref _batchesChecked);
            var messageId = Guid.NewGuid();
            _results[messageId] = result;
            return Results.Json(new ResultUploadRespose { MessageId = messageId });
        }

        private async Task<IResult> Store(HttpRequest request, string name, string hash, long originalSize)
        {
            using var unpacked = new MemoryStream();
            try
            {
                await using var gzip = new GZipStream(request.Body, CompressionMode.Decompress);
                await gzip.CopyToAsync(unpacked);
            }
            catch (InvalidDataException e)
            {
                return Error(StatusCodes.Status400BadRequest, (int)CloudStorageErrors.BadInputData, e.Message);
            }

            var content = unpacked.ToArray();
            if (content.Length != originalSize ||
                !string.Equals(Convert.ToHexString(SHA256.HashData(content)), hash, StringComparison.OrdinalIgnoreCase))
                return Error(StatusCodes.Status400BadRequest, (int)CloudStorageErrors.BadInputData, "The content does not match its size or hash");

            var id = Guid.NewGuid().ToString("N");
            _storage[id] = (name, hash, content);
            return Results.Json(new SaveContentResult(id));
        }

        private static IResult Error(int status, int code, string message) =>
            Results.Json(new ResponseBase { Code = code, ErrMsg = message }, statusCode: status);
    }
}
