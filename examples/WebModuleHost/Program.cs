using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Unicode;
using System.Threading.Tasks;
using Browser.Shared.Json;
using Common.Interfaces.Interfaces;
using Config.Parts;
using Db.Interfaces.Entities.DoverDb;
using Db.Interfaces.Entities.MainDb.Common;
using Db.Interfaces.Entities.MainDb.Directions;
using Db.Interfaces.MainDb.Repo.Common;
using Db.Interfaces.MainDb.Repo.Directions;
using Db.Interfaces.PoADb.Repo;
using DocumentSenderService.Interfaces;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.Container.ContainerHandler;
using EdoHandler.MessageHandler.Interface.Models;
using EdoHandler.MessageHandler.Models;
using EdoHandler.MessageHandlerFacade.Interface;
using EdoHandler.Regulations.Enums.Departments.SocFund;
using EdoHandler.Regulations.Handlers.UserRequests.Departments.Base.Interfaces;
using EdoHandler.Regulations.Interfaces.Factories.Handlers;
using EdoHandler.Regulations.Models.DbDocFlowsAdapter;
using EdoHandler.Regulations.Models.DbDocFlowsAdapter.Departments;
using IniParser;
using Microsoft.Extensions.DependencyInjection;
using MK.Interface;
using Router.Interfaces;
using Router.Shared.Support.WebView;
using WebModuleSystem;
using WebModuleSystem.Interfaces;
using ZalneTro.Abstractions.Abstract;

namespace WebModuleHost
{
    /// <summary>
    /// The host's part of the web module (082_WebModuleSystem): it lays out the root folder's settings files from the
    /// sample install under root/ with the addresses of the MK-Online, statistics and online-service stand-ins that it
    /// starts, hands in what only the host has, builds and starts the module, then runs one command per line of standard
    /// input and prints what comes back.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// The sample install's box, whose rows the example puts into the main database on its first start.
        /// </summary>
        private const string Box = "box1";

        /// <summary>
        /// The doc flow of the box's ЕФС-1 report, which the SocFund sample answers.
        /// </summary>
        private const string EfsDocFlowId = "0e5f1a00-0000-4000-8000-000000000001";

        private static readonly JsonSerializerOptions Readable = new() { Encoder = JavaScriptEncoder.Create(UnicodeRanges.All) };

        private static async Task<int> Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: WebModuleHost <root folder>   (then one command a line: a route message JSON, " +
                                        "incoming <container>, outgoing <request.json>, converter start|stop, quit)");
                return 2;
            }

            using var mk = new MkOnlineServer.MkOnlineServer();
            using var stat = new StatReceiver.StatReceiver();
            using var os = new OsServer.OsServer();
            var root = Directory.CreateDirectory(args[0]).FullName;
            // The module's start makes its own folder the current one, so file names on the input are taken from here.
            var workingFolder = Environment.CurrentDirectory;
            var port = FreePort();
            Install(root, new Dictionary<(string, string), string>
            {
                [("WebModule", "AspNetServicePort")] = port.ToString(), [("WebModule", "ApiServiceUrl")] = os.Uri.ToString(),
                [("WebModule", "RedirectServiceUrl")] = os.Uri.ToString().TrimEnd('/'), [("MkOnlineProxy", "OnlineMainAddress")] = mk.Uri.ToString(),
                [("Referent", "SendInfoURL")] = stat.Uri.ToString()
            });
            // The host machine's certificate store: the sample subscriber's, department's and leader's certificates and keys.
            Environment.SetEnvironmentVariable("TX_CRYPTO_STORE", Path.Combine(AppContext.BaseDirectory, "samples", "CryptoStore"));

            using var app = new AppBuilder()
                .AddService<IMkProvider, HostMk>()
                .AddService<IDocumentSenderService, OutboxSender>()
                .AddService<IWebViewStateService, WebViewState>()
                .AddService<ICertificateChooseService, FirstCertificate>()
                .Build(new ProductInfo { InitiatorName = "WebModuleHost", InitiatorVersion = "1.0" }, new FolderSettings
                {
                    PathToRootRefDir = root, PathToDbFolder = Path.Combine(root, "Db"), PathToStorageFolder = Path.Combine(root, "Storage"),
                    PathToTempFolder = Path.Combine(root, "Temp"), PathToStatFolder = Path.Combine(root, "Stat"),
                    StartUpFolder = AppContext.BaseDirectory
                });
            await SampleRows(app);
            app.Start();
            // MK-Online's login, which 007's worker fetches soon after the start, fetched once here, so that the first line
            // is checked as the later ones are.
            using (var scope = app.GetService<IServiceProvider>().CreateScope())
                await app.GetService<IMkOnline>().UpdateAuthInfo(await scope.ServiceProvider.GetRequiredService<IBoxesRepo>().LoadAllLoginAndPassword());
            Console.WriteLine($"started, HTTP service at http://localhost:{port}/");

            string line;
            while ((line = Console.ReadLine()?.Trim()) != null && line != "quit")
            {
                if (line.Length == 0)
                    continue;
                try
                {
                    Console.WriteLine(await Run(app, root, workingFolder, line));
                }
                catch (Exception e)
                {
                    Console.WriteLine("error: " + e.GetBaseException().Message);
                }
            }

            app.Stop();
            Console.WriteLine("stopped");
            return 0;
        }

        private static async Task<string> Run(IAppProvider app, string root, string workingFolder, string line)
        {
            var (command, argument) = line.IndexOf(' ') is var space and > 0 ? (line[..space], line[(space + 1)..].Trim()) : (line, "");
            switch (command)
            {
                case "converter" when argument == "start":
                    await app.StartConverter();
                    return "converter started";
                case "converter" when argument == "stop":
                    await app.StopConverter();
                    return "converter stopped";
                case "incoming":
                    return await Incoming(app, root, Path.GetFullPath(argument, workingFolder));
                case "outgoing":
                    return await Outgoing(app, root, Path.GetFullPath(argument, workingFolder));
                default:
                    // A route message as the page posts it.
                    return MessageJson.Serialize(await app.GetService<IRouter>().DispatchAsync(MessageJson.To<RouteMessage>(line)));
            }
        }

        /// <summary>
        /// A container that came in for the box (or one that the host has sent, under its mail's file name and Message-ID):
        /// 110's input facade decrypts and checks it (written back to its path, so a copy in the Inbox folder), the host
        /// keeps the mail in its tables (emails, emails_files: the decrypted container under the mail's id), then the
        /// container handler stores its doc flow with that id as the transaction's message id.
        /// </summary>
        private static async Task<string> Incoming(IAppProvider app, string root, string path, string name = null, string mid = null)
        {
            name ??= Path.GetFileName(path);
            var copy = Path.Combine(Directory.CreateDirectory(Path.Combine(root, "Inbox")).FullName, name);
            File.Copy(path, copy, true);
            var messageId = Guid.NewGuid().ToString();
            mid ??= $"<{Guid.NewGuid():N}@{Box}>";
            var input = await app.GetService<IInputMessageHandlerFacade>().ProcessInputContainer(new InputContainerInfo
            {
                Path = copy, Name = name, BoxName = Box, DateReceived = DateTime.Now, MessageId = messageId
            });
            using var scope = app.GetService<IServiceProvider>().CreateScope();
            await scope.ServiceProvider.GetRequiredService<IEmailsRepo>().InsertAsync(new Emails
            {
                Id = messageId, MId = mid, DocFlowId = input.DocFlowId, DocType = input.TransactionCode, DateOf = DateTime.Now
            });
            await scope.ServiceProvider.GetRequiredService<IEmailFilesRepo>().InsertAsync(new EmailFile { EmailId = messageId, FileName = name, Content = File.ReadAllBytes(copy) });
            var stored = await scope.ServiceProvider.GetRequiredService<IContainerHandlerFacade>().ProcessContainerAsync(new ContainerHandlerParams
            {
                ContainerStreamPath = copy, ContainerName = name, BoxName = Box, SentDate = DateTime.Now, MessageId = messageId, MId = mid
            });
            return JsonSerializer.Serialize(new { input = (object)input, messageId, stored = (object)stored }, Readable);
        }

        /// <summary>
        /// A container built by 110's output facade from a request file (JSON: the transaction and the main document's
        /// type as ZalneTro.Departments' members, the form file beside the request, the additional data), saved into the
        /// Outbox folder, where the operator's transport takes it; then the host keeps it as a sent mail (Incoming).
        /// </summary>
        private static async Task<string> Outgoing(IAppProvider app, string root, string path)
        {
            var request = JsonDocument.Parse(File.ReadAllText(path)).RootElement;
            var form = Path.Combine(Path.GetDirectoryName(path)!, request.GetProperty("form").GetString()!);
            var saved = Path.Combine(Directory.CreateDirectory(Path.Combine(root, "Outbox")).FullName, Guid.NewGuid() + ".zip");
            using var scope = app.GetService<IServiceProvider>().CreateScope();
            var result = await scope.ServiceProvider.GetRequiredService<IOutputHandlerFacade>().CreateOutputMessageFiles(new ContainerCreateParam
            {
                Info = new BaseCreateInfo { TransactionType = Regulation<TransactionType>(request.GetProperty("transaction")), BoxName = Box, SavePath = saved },
                MainDocumentInfo = new RegulationDocumentInfo
                {
                    Info = new EdoHandler.MessageHandler.Models.FileInfo { FilePath = form, OriginalFileName = Path.GetFileName(form) },
                    Type = Regulation<DocumentType>(request.GetProperty("document"))
                },
                AttachmentsInfo = new List<IRegulationDocumentInfo>(),
                AdditionalData = request.GetProperty("additionalData").Deserialize<Dictionary<string, string>>()
            });
            var header = result.MailHeader.Split('\n').Select(q => q.Trim().Split(": ", 2)).Where(q => q.Length == 2).ToDictionary(q => q[0], q => q[1]);
            return JsonSerializer.Serialize(new { saved, result.MailHeader }, Readable) + Environment.NewLine +
                   await Incoming(app, root, saved, header["FileName"], header["Message-ID"]);
        }

        private static T Regulation<T>(JsonElement member)
        {
            var name = member.GetString()!;
            var type = typeof(ZalneTro.Departments.DepartmentType).Assembly.GetType("ZalneTro.Departments." + name[..name.LastIndexOf('.')], true);
            return (T)type!.GetField(name[(name.LastIndexOf('.') + 1)..])!.GetValue(null)!;
        }

        /// <summary>
        /// The install's settings files where 063's WebAppConfigBuilder reads them (PathToRootRefDir + @"\" + name), with
        /// the given keys set, and the reference files that the module reads from the root folder (the MK dictionaries,
        /// the working calendar), which its parts ship.
        /// </summary>
        private static void Install(string root, Dictionary<(string Section, string Key), string> keys)
        {
            var parser = new FileIniDataParser();
            var settings = parser.ReadFile(Path.Combine(AppContext.BaseDirectory, "root", "Referent.ini"));
            foreach (var ((section, key), value) in keys)
                settings[section][key] = value;
            parser.WriteFile(root + @"\Referent.ini", settings);
            File.Copy(Path.Combine(AppContext.BaseDirectory, "root", "Referent0.ini"), root + @"\Referent0.ini", true);
            var dictionary = Directory.CreateDirectory(Path.Combine(root, "Dictionary")).FullName;
            foreach (var file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Dictionary")))
                File.Copy(file, Path.Combine(dictionary, Path.GetFileName(file)), true);
            File.Copy(Path.Combine(AppContext.BaseDirectory, "WorkCalendar.json"), Path.Combine(root, "WorkCalendar.json"), true);
            var schema = Path.Combine(root, "FormatCheck\\Report_ON_DOVEL_501_XML\\dtd\\main.xml");
            Directory.CreateDirectory(Path.GetDirectoryName(schema));
            File.Copy(Path.Combine(AppContext.BaseDirectory, "FormatCheck", "Report_ON_DOVEL_501_XML", "dtd", "main.xml"), schema, true);
        }

        /// <summary>
        /// The box of the sample install with its exchange with the statistics agency (TOGS 4500, respondent 12345678), the
        /// fund (registration number 7701000001), the RPN (nature user 7701000001770101001), the SocFund (registration
        /// number 087001000001, with the doc flow of an ЕФС-1 report sent earlier) and the tax office 7701, the leader's
        /// certificate among the box's own, the department's certificate, and the box's organisation with its leader (PoA
        /// database): the host's own rows.
        /// </summary>
        private static async Task SampleRows(IAppProvider app)
        {
            using var scope = app.GetService<IServiceProvider>().CreateScope();
            var p = scope.ServiceProvider;
            if (await p.GetRequiredService<IBoxesRepo>().GetFirstWhereAsync(q => q.Id == Box) != null)
                return;
            var my = Path.Combine(AppContext.BaseDirectory, "samples", "CryptoStore", "CurrentUser", "My");
            var department = X509CertificateLoader.LoadCertificateFromFile(Path.Combine(my, "department.cer"));
            var subscriber = Thumb(Path.Combine(my, "subscriber.cer"));
            var departmentThumb = Convert.ToHexString(SHA1.HashData(department.RawData));
            await p.GetRequiredService<IBoxesRepo>().InsertAsync(new Boxes
            {
                Id = Box, OrgName = "ООО Пример", Inn = "7701000001", Kpp = "770101001", Email = "box1@mail", Password = "secret", StatEmail = "stat@mail",
                FssEmail = "fss@mail", RpnEmail = "rpn@mail", PfrEmail = "pfr@mail", StatKeyId = subscriber, PfrKeyId = subscriber
            });
            await p.GetRequiredService<IDirectionsPfrRepo>().InsertAsync(new PfrDirections
            {
                BoxName = Box, Type = 3, Destination = "4500", RegNo = "12345678", OpenFrom = DateTime.Now.AddYears(-1), OpenTo = DateTime.Now.AddYears(20)
            });
            await p.GetRequiredService<IOrgCertRepo>().InsertAsync(new OrgCert { BoxName = Box, Destination = "4500", Thumb = departmentThumb });
            await p.GetRequiredService<IDirectionsFssRepo>().InsertAsync(new FssDirection
            {
                BoxName = Box, Rns = "7701000001", AbonentCertificateThumb = subscriber, FssRegNo = "fss", FssCertificateThumb = departmentThumb,
                OpenFrom = DateTime.Now.AddYears(-1), OpenTo = DateTime.Now.AddYears(20)
            });
            await p.GetRequiredService<IDirectionsRpnRepo>().InsertAsync(new RpnDirection
            {
                BoxName = Box, AbonentId = "7701000001770101001", AbonentCertificateThumb = subscriber, OpenFrom = DateTime.Now.AddYears(-1), OpenTo = DateTime.Now.AddYears(20)
            });
            await p.GetRequiredService<IDirectionsPfrRepo>().InsertAsync(new PfrDirections
            {
                BoxName = Box, Type = 2, RegNo = "087001000001", Etk = 1, Destination = "PFR-001", OpenFrom = DateTime.Now.AddYears(-1), OpenTo = DateTime.Now.AddYears(20)
            });
            await p.GetRequiredService<IOrgCertRepo>().InsertAsync(new OrgCert { BoxName = Box, Destination = "PFR-001", Thumb = departmentThumb });
            await p.GetRequiredService<IDbDocFlowsAdapterFactory>().GetProvider(ZalneTro.Departments.DepartmentType.Pfr).SaveContentToDb(new DbDocFlowsAdapterData
            {
                BoxName = Box, DocFlowId = EfsDocFlowId, DocFlowType = ZalneTro.Departments.PFR.DocFlow.DocFlowType.ReportEfs, Description = "ЕФС-1",
                FileName = "efs.xml", SendDate = DateTime.Now, SupportObject = new SocFundDocFlowAdapterData { Rns = "087001000001", Group = SocFundGroups.Efs1 }
            });
            await p.GetRequiredService<IDirectionsFnsRepo>().InsertAsync(new FnsDirection
            {
                BoxName = Box, CodeIFns = "7701", OpenFrom = DateTime.Now.AddYears(-1), OpenTo = DateTime.Now.AddYears(20)
            });
            await p.GetRequiredService<IPrivateCertsRepo>().InsertAsync(new PrivateCert { BoxName = Box, CertThumb = Thumb(Path.Combine(my, "leader.cer")) });
            if (await p.GetRequiredService<ILegalPersonRepo>().GetFirstWhereAsync(q => q.Id == Box) == null)
            {
                await p.GetRequiredService<INaturalPersonRepo>().InsertAsync(new NaturalPerson
                {
                    Id = Box + "-leader", Inn = "770100000011", LastName = "Иванов", FirstName = "Иван", Patronymic = "Иванович", Employee = 1
                });
                await p.GetRequiredService<ILegalPersonRepo>().InsertAsync(new LegalPerson
                {
                    Id = Box, Inn = "7701000001", Kpp = "770101001", Name = "ООО Пример", PostPersonId = Box + "-leader"
                });
            }
            await p.GetRequiredService<ICertRepo>().InsertAsync(new Cert
            {
                Thumb = departmentThumb.ToLower(), Cn = "department", Content = department.RawData, Before = department.NotBefore,
                After = department.NotAfter, CodeImns = "-"
            });
        }

        private static string Thumb(string file) => Convert.ToHexString(SHA1.HashData(File.ReadAllBytes(file)));

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
