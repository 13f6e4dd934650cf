// Stand-in for the outside "Dossier" organisation-info service that 161_DossierLoader calls: an ASP.NET Core server on
// 127.0.0.1 serving the sign-in, company list, leader list and address routes from the organisations it is given. It
// signs in its one login/password pair with a token that the other routes require in "Authorization: Token ...";
// another pair is refused with 401.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace DossierServer
{
    public sealed class DossierServer : IDisposable
    {
        private readonly WebApplication _app;
        private readonly ConcurrentDictionary<string, bool> _tokens = new();
        private readonly List<DossierOrganization> _organizations;

        /// <summary>
        /// Port 0 takes a free port of this machine.
        /// </summary>
        public DossierServer(string login, string password, IEnumerable<DossierOrganization> organizations, int port = 0)
        {
            _organizations = organizations.ToList();
            var builder = WebApplication.CreateSlimBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.UseKestrel(o => o.Listen(IPAddress.Loopback, port));
            _app = builder.Build();
            _app.Use(RequireToken);

            _app.MapPost("/api/internal_auth/by_nodossierlogin", (Credentials credentials) =>
            {
                if (credentials?.Login != login || credentials.Password != password)
                    return Error(StatusCodes.Status401Unauthorized, "Неверный логин или пароль");
                var token = Guid.NewGuid().ToString("N");
                _tokens[token] = true;
                return Results.Json(new { AuthToken = token });
            });
            _app.MapGet("/api/company/model-list", (string inn, int? skip, int? take) =>
                Results.Json(new { items = Page(_organizations.Where(q => q.Inn == inn), skip, take).Select(Company) }));
            _app.MapGet("/api/organization/property-list/leader", (string id, int? skip, int? take) =>
                Results.Json(new { items = Page(_organizations.Where(q => q.Ogrn == id).SelectMany(q => q.Leaders), skip, take) }));
            _app.MapGet("/api/organization/property/address", (string id) =>
            {
                var organization = _organizations.FirstOrDefault(q => q.Ogrn == id);
                return organization == null
                    ? Error(StatusCodes.Status404NotFound, "Организация не найдена")
                    : Results.Json(organization.AddressParts);
            });

            _app.StartAsync().GetAwaiter().GetResult();
            var address = _app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
            Uri = new Uri(address.Replace("[::1]", "127.0.0.1"));
        }

        public Uri Uri { get; }

        public void Dispose()
        {
            _app.StopAsync().GetAwaiter().GetResult();
            _app.DisposeAsync().AsTask().GetAwaiter().GetResult();
        }

        private Task RequireToken(HttpContext context, Func<Task> next)
        {
            if (context.Request.Path.StartsWithSegments("/api/internal_auth")) return next();
            var header = context.Request.Headers.Authorization.ToString();
            if (header.StartsWith("Token ", StringComparison.Ordinal) && _tokens.ContainsKey(header.Substring(6)))
                return next();
            return Error(StatusCodes.Status401Unauthorized, "Требуется авторизация").ExecuteAsync(context);
        }

        private static IEnumerable<T> Page<T>(IEnumerable<T> items, int? skip, int? take)
        {
            items = items.Skip(skip ?? 0);
            return take.HasValue ? items.Take(take.Value) : items;
        }

        private static object Company(DossierOrganization q) => new
        {
            id = q.Ogrn,
            q.ShortName,
            q.FullName,
            inn = q.Inn,
            q.Kpp,
            q.Ogrn,
            q.Address,
            statusGroup = q.Active ? "0" : "1",
            statusName = q.Active ? "Действующая" : "Ликвидирована"
        };

        private static IResult Error(int status, string message) =>
            Results.Json(new { ErrorCode = status, ErrorMessage = message }, statusCode: status);

        public class Credentials
        {
            public string Login { get; set; }
            public string Password { get; set; }
        }
    }

    /// <summary>
    /// An organisation the stand-in answers for: a closed one (Active false) is listed but not current.
    /// </summary>
    public class DossierOrganization
    {
        public string Inn { get; set; }
        public string Kpp { get; set; }
        public string Ogrn { get; set; }
        public string ShortName { get; set; }
        public string FullName { get; set; }
        public string Address { get; set; }
        public bool Active { get; set; } = true;
        public List<DossierLeader> Leaders { get; set; } = new();
        public Dictionary<string, string> AddressParts { get; set; } = new();
    }

    public class DossierLeader
    {
        public string Position { get; set; }
        public string LastName { get; set; }
        public string FirstName { get; set; }
        public string MiddleName { get; set; }
    }
}
