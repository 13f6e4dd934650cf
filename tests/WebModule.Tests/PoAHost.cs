/*
 * Builds a PoA environment: a local OS test server and test databases with the PoA and
 * main-database repositories, helpers, zip operations and PoA services. A caller's extra
 * registrations run last. After the provider is built, the shared WebAppConfig instance is changed
 * in place: the root folder becomes the test output folder, the schema file is copied, and the OS
 * integration URLs point at the test server. Xml writes PoA documents through the format
 * providers. Dispose disposes the databases, then the server.
 */
using System;
using System.IO;
using System.Text;
using Common.Interfaces.Enums;
using Config;
using Config.Interfaces;
using Config.Parts;
using Db.Common.Repo.MainDb.Common;
using Db.Common.Repo.MainDb.Directions;
using Db.Common.Repo.MainDb.Fns;
using Db.Common.Repo.PoARepo;
using Db.Firebird.Contexts;
using Db.Interfaces.MainDb.Repo.Common;
using Db.Interfaces.MainDb.Repo.Directions;
using Db.Interfaces.MainDb.Repo.Fns;
using Db.Interfaces.PoADb.Repo;
using ExternalService.Services.Di;
using Helper.Static.Common.Stream;
using Helper.Zip.DepInj;
using Microsoft.Extensions.DependencyInjection;
using PoA.BackgroundService;
using PoA.Common.BaseTypes.Enums;
using PoA.Interface.StorageAdapter;
using PoA.Mapper.Models.Impl;
using PoA.Services;
using ZalneTro.Helpers;

namespace WebModule.Tests
{
    /// <summary>
    /// The web module's PoA registrations (082's AddPoAServices, AddServiceIntegration, AddPoABackServices and the
    /// helpers and repositories they take, as 089 and 110 register them) over fresh databases, with the online
    /// service's settings pointed at the OS stand-in.
    /// </summary>
    internal sealed class PoAHost : IDisposable
    {
        public PoAHost(Action<IServiceCollection> more = null)
        {
            // Makes windows-1251 and other code pages available, which the tests use to read
            // stored PoA copies.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            Os = new OsServer.OsServer();
            Db = new TestDatabases(s =>
            {
                s.AddScoped<IPowerOfAttorneyRepo, PowerOfAttorneyRepo<PoAContext>>()
                    .AddScoped<INaturalPersonRepo, NaturalPersonRepo<PoAContext>>()
                    .AddScoped<ILegalPersonRepo, LegalPersonRepo<PoAContext>>()
                    .AddScoped<IFnsOnDovStorageRepo, FnsOnDovStorageRepo<PoAContext>>()
                    .AddScoped<IElectronPoARepo, ElectronPoARepo<PoAContext>>()
                    .AddScoped<IBoxesRepo, BoxesRepo<MainDbContext>>()
                    .AddScoped<IEmailsRepo, EmailsRepo<MainDbContext>>()
                    .AddScoped<IFnsTableRepo, FnsTableRepo<MainDbContext>>()
                    .AddScoped<IDirectionsFnsRepo, FnsDirectionsRepo<MainDbContext>>()
                    .AddScoped<IPrivateCertsRepo, PrivateCertsRepo<MainDbContext>>()
                    .AddHelpers().AddZipOperations()
                    .AddPoAServices().AddServiceIntegration().AddPoABackServices();
                more?.Invoke(s);
            });
            // The cast reaches the config instance the provider holds. Changes made here are seen
            // by code that reads the config after the constructor returns.
            var config = (WebAppConfig)Db.Get<IWebAppConfig>();
            config.FoldersSettings = new FolderSettings { PathToRootRefDir = AppContext.BaseDirectory };
            // The schema that 167 ships, at the name that its provider combines with the root folder (off Windows one file name).
            File.Copy(Path.Combine(AppContext.BaseDirectory, "FormatCheck", "Report_ON_DOVEL_501_XML", "dtd", "main.xml"),
                Path.Combine(AppContext.BaseDirectory, "FormatCheck\\Report_ON_DOVEL_501_XML\\dtd\\main.xml"), true);
            config.OsIntegrationSettings = new OsIntegrationSettings
            {
                ApiServiceUrl = Os.Uri.ToString(),
                RedirectServiceUrl = Os.Uri.ToString().TrimEnd('/')
            };
        }

        public OsServer.OsServer Os { get; }

        public TestDatabases Db { get; }

        public T Get<T>() => Db.Get<T>();

        /// <summary>
        /// A PoA of one organisation to another, each with its head, in the given format as 167's provider writes it.
        /// </summary>
        public byte[] Xml(FormatVersion format, string number = "77-01/24", string fromInn = "7701000001") =>
            Get<IFormatProviderFactory>().LoadProvider(format).GetDocInfo(new PoADocInfo
            {
                Number = number,
                BeginDate = new DateTime(2024, 1, 10),
                ExpireDate = DateTime.Today.AddYears(1),
                CodeIFns = "7701",
                FileName = "ON_DOVEL_7701_7701_7701000001770101001_20240110_" + Guid.NewGuid() + ".xml",
                TrustDegree = new DegreeOfTrust { CodesOfDegree = new() { "01" } },
                From = new TrustedPartDescription
                {
                    OrgType = format == FormatVersion.OnDovel501 ? OrgType.Company : OrgType.LegalPerson,
                    OrgInn = fromInn, OrgKpp = "770101001", OrgName = "ООО Доверитель", Ogrn = "1027700000001",
                    ResponsiblePerson = new TrustedResponsiblePerson { LastName = "Иванов", Name = "Иван", Patronymic = "Иванович", Inn = "770100000011" }
                },
                To = new TrustedPartDescription
                {
                    OrgType = format == FormatVersion.OnDovel501 ? OrgType.Company : OrgType.LegalPerson,
                    OrgInn = "7702000002", OrgKpp = "770201001", OrgName = "ООО Представитель", Ogrn = "1027700000002",
                    ResponsiblePerson = new TrustedResponsiblePerson { LastName = "Петров", Name = "Пётр", Inn = "770200000022" }
                }
            }).GetBytesFromStream();

        public void Dispose()
        {
            // The databases go first, then the test server.
            Db.Dispose();
            Os.Dispose();
        }
    }
}
