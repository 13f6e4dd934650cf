using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;
using Db.Interfaces.Entities.MainDb.Common;
using Db.Interfaces.Entities.MainDb.Directions;
using Db.Interfaces.Entities.MainDb.DocFlows.Cyrovel;
using Db.Interfaces.Entities.MainDb.DocFlows.Fss;
using Db.Interfaces.MainDb.Base;
using Db.Interfaces.MainDb.Repo.Common;
using Db.Interfaces.MainDb.Repo.Directions;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.Container.ContainerHandler;
using EdoHandler.MessageHandler.Interface.Models;
using EdoHandler.MessageHandler.Models;
using EdoHandler.MessageHandlerFacade.Interface;
using EdoHandler.Regulations.Interfaces.Handlers.PackageNameParser;
using IxdeTro.Interface.Base;
using IxdeTro.Interface.Data.InternalAbstract;
using Microsoft.Extensions.DependencyInjection;
using NUnit.Framework;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container;
using ZalneTro.Abstractions.Managers;
using ZalneTro.Abstractions.Enums;
using ZalneTro.Abstractions.Extensions.Regulations;
using ZalneTro.Abstractions.Factories.Container;
using ZalneTro.Abstractions.Factories.Strategy;
using ZalneTro.Abstractions.Handlers.Requests;
using ZalneTro.Abstractions.Strategy.Encrypt;
using ZalneTro.Abstractions.Strategy.Sign;
using ZalneTro.Helpers.Abstractions.Choosers;
using ZalneTro.PackageDescription;
using Departments = ZalneTro.Departments;

namespace WebModule.Tests
{
    /// <summary>
    /// 110's jobs as the host calls them (IInputMessageHandlerFacade, IContainerHandlerFacade, IOutputHandlerFacade,
    /// IFssResponseSender, IReindexateCaller), through AddEdoHandler's services with the host's (EdoHost). Incoming
    /// containers are made with 111's container code as the department makes them: signed by the department's
    /// certificate ("sender" in the test store) and encrypted to the subscriber's ("recipient").
    /// </summary>
    public class EdoHandlerTests
    {
        private const string Box = "box1";
        private TestCertStore _certs;
        private EdoHost _host;

        [SetUp]
        public void SetUp()
        {
            _certs = new TestCertStore();
            _host = new EdoHost();
        }

        [TearDown]
        public void TearDown()
        {
            _host.Dispose();
            _certs.Dispose();
        }

        [Test]
        public async Task CyrovelLetterIsStored()
        {
            await Seed(p => p.GetRequiredService<IDirectionsPfrRepo>().InsertAsync(new PfrDirections
            {
                BoxName = Box, Type = 3, Destination = "4500", RegNo = "12345678", OpenFrom = DateTime.Now.AddYears(-1), OpenTo = DateTime.Now.AddYears(1)
            }));
            var docFlowId = Guid.NewGuid().ToString();
            var path = await Incoming(Departments.CYROVEL.DocFlow.LetterAgencyFSGS.TransactionType.Letter, docFlowId,
                new Subject { Type = "ТОГС", Id = "4500" }, new Subject { Type = "респондент", Id = "1.12345678" },
                (Departments.CYROVEL.DocFlow.LetterAgencyFSGS.DocumentType.Letter, "letter.txt", "Письмо респонденту"),
                (Departments.CYROVEL.DocFlow.LetterAgencyFSGS.DocumentType.LetterDescription, "desc.xml", "<описание><тема>Тема</тема></описание>"));

            await Receive(path);

            var docFlow = await _host.InScope(p => p.GetRequiredService<IDocFlowsRepo<CyrovelDocFlow>>().GetFirstWhereAsync(q => q.DocFlowId == docFlowId));
            Assert.IsNotNull(docFlow);
            TestContext.Out.WriteLine(Newtonsoft.Json.JsonConvert.SerializeObject(docFlow, Newtonsoft.Json.Formatting.Indented));
            var trans = await _host.InScope(p => p.GetRequiredService<ITransactionsRepo<CyrovelDocFlow, CyrovelTransInfo>>().FindAllByWhereAsync(q => q.DocFlowId == docFlow.Id));
            foreach (var t in trans) TestContext.Out.WriteLine(Newtonsoft.Json.JsonConvert.SerializeObject(t, Newtonsoft.Json.Formatting.Indented, new Newtonsoft.Json.JsonSerializerSettings{ReferenceLoopHandling=Newtonsoft.Json.ReferenceLoopHandling.Ignore}));
        }

        [Test]
        public async Task FssReportIsBuiltSignedAndEncryptedToTheFund()
        {
            await Seed(async p =>
            {
                await p.GetRequiredService<IDirectionsFssRepo>().InsertAsync(new FssDirection
                {
                    BoxName = Box, Rns = "7701000001", AbonentCertificateThumb = _certs.RecipientThumb, FssRegNo = "fss",
                    FssCertificateThumb = _certs.SenderThumb, OpenFrom = DateTime.Now.AddYears(-1), OpenTo = DateTime.Now.AddYears(1)
                });
                await DepartmentCertificate(p);
            });
            var form = Path.Combine(_host.Root, "report.xml");
            File.WriteAllText(form, "<?xml version=\"1.0\" encoding=\"utf-8\"?><Файл><Документ КНД=\"1110018\"/></Файл>");
            var saved = Path.Combine(_host.Root, "out.zip");

            var result = await _host.InScope(p => p.GetRequiredService<IOutputHandlerFacade>().CreateOutputMessageFiles(new ContainerCreateParam
            {
                Info = new BaseCreateInfo { TransactionType = Departments.FSS.DocFlow.Report.TransactionType.Report, BoxName = Box, SavePath = saved },
                MainDocumentInfo = new RegulationDocumentInfo
                {
                    Info = new EdoHandler.MessageHandler.Models.FileInfo { FilePath = form, OriginalFileName = "report.xml" },
                    Type = Departments.FSS.DocFlow.Report.DocumentType.Report
                },
                AttachmentsInfo = new List<IRegulationDocumentInfo>(),
                AdditionalData = new Dictionary<string, string> { ["fc_rns"] = "7701000001" }
            }));

            var sent = File.ReadAllBytes(saved);
            var name = Header(result.MailHeader, "FileName");
            var parsed = _host.Provider.GetRequiredService<IPackageNameParser>().ParseName(name);
            Assert.AreSame(Departments.FSS.DocFlow.Report.TransactionType.Report, parsed.TransactionType);
            Assert.AreEqual("tax.7701000001", parsed.SenderId);
            Assert.AreEqual("fss@mail", Header(result.MailHeader, "To"));

            var docFlowId = await ReceiveSent(saved, name);
            var docFlow = await _host.InScope(p => p.GetRequiredService<IDocFlowsRepo<FssDocFlow>>().GetFirstWhereAsync(q => q.DocFlowId == docFlowId));
            Assert.AreEqual("7701000001", docFlow.Rns);
            TestContext.Out.WriteLine(Newtonsoft.Json.JsonConvert.SerializeObject(docFlow, Newtonsoft.Json.Formatting.Indented));

            // Only the fund's key is left: the report still opens, so it was encrypted to the fund's certificate.
            _certs.Remove("recipient");
            await _host.InScope(async p =>
            {
                var container = await p.GetRequiredService<IContainerLoader>().LoadContainerOriginal(name, new MemoryStream(sent));
                var report = container.Documents.Single(q => q.DocumentType == Departments.FSS.DocFlow.Report.DocumentType.Report);
                Assert.IsTrue(report.IsDocEncrypted);
                await container.UnpackAndDecrypt(null, LoadContainerDirection.In);
                var signer = (await p.GetRequiredService<ICheckSignManager>().CheckSign(container)).SelectMany(q => q.Signs).First().VerifyResult.Signers.Single();
                Assert.IsTrue(signer.IsValidSign);
                Assert.AreEqual(_certs.RecipientThumb, signer.SignerCert.Thumbprint);
            });
        }

        private static string Header(string header, string name) =>
            header.Split(Environment.NewLine).Single(q => q.StartsWith(name + ": ")).Substring(name.Length + 2);

        /// <summary>
        /// The host hands its sent container to the same two calls as one that came in: the subscriber's own
        /// certificate is among the recipients, so it is read back and its doc flow stored.
        /// </summary>
        private async Task<string> ReceiveSent(string path, string name)
        {
            var copy = Path.Combine(_host.Root, name);
            File.Copy(path, copy);
            return (await Receive(copy)).DocFlowId;
        }

        /// <summary>
        /// The department's certificate as the main database holds it for a direction.
        /// </summary>
        private async Task DepartmentCertificate(IServiceProvider p)
        {
            var cert = p.GetRequiredService<IIxdeTro>().IxdeTroCertificateOperations.OpenStore(StoreLocation.CurrentUser).FindByThumb(_certs.SenderThumb);
            await p.GetRequiredService<ICertRepo>().InsertAsync(new Cert
            {
                Thumb = _certs.SenderThumb.ToLower(), Cn = "sender", Content = cert.RawData, Before = cert.NotBefore, After = cert.NotAfter, CodeImns = "-"
            });
        }

        private async Task Seed(Func<IServiceProvider, Task> more)
        {
            await _host.InScope(async p =>
            {
                await p.GetRequiredService<IBoxesRepo>().InsertAsync(new Boxes
                {
                    Id = Box, OrgName = "ООО Тест", Inn = "7701000001", Kpp = "770101001", Email = "box1@mail", StatEmail = "stat@mail",
                    FssEmail = "fss@mail", RpnEmail = "rpn@mail", PfrEmail = "pfr@mail", StatKeyId = _certs.RecipientThumb, PfrKeyId = _certs.RecipientThumb
                });
                await more(p);
            });
        }

        /// <summary>
        /// The host's two calls for a container that came in: decrypt and check it, then store it.
        /// </summary>
        private async Task<IInputMessageHandlerResult> Receive(string path, string mid = null)
        {
            var name = Path.GetFileName(path);
            var result = await _host.Provider.GetRequiredService<IInputMessageHandlerFacade>().ProcessInputContainer(new InputContainerInfo
            {
                Path = path, Name = name, BoxName = Box, DateReceived = DateTime.Now, MessageId = "1"
            });
            await _host.InScope(p => p.GetRequiredService<IContainerHandlerFacade>().ProcessContainerAsync(new ContainerHandlerParams
            {
                ContainerStreamPath = path, ContainerName = name, BoxName = Box, SentDate = DateTime.Now, MessageId = "1", MId = mid ?? Guid.NewGuid().ToString()
            }));
            return result;
        }

        /// <summary>
        /// A container from the department: each document signed by the department's certificate and encrypted to the
        /// subscriber's, as the transaction's check-sign and decrypt strategies say.
        /// </summary>
        private async Task<string> Incoming(TransactionType transaction, string docFlowId, Subject sender, Subject receiver,
            params (DocumentType Type, string Name, string Text)[] documents)
        {
            return await _host.InScope(async p =>
            {
                var store = p.GetRequiredService<IIxdeTro>().IxdeTroCertificateOperations.OpenStore(StoreLocation.CurrentUser);
                var request = new CertRequest(store.FindByThumb(_certs.SenderThumb), store.FindByThumb(_certs.RecipientThumb));
                var container = p.GetRequiredService<IContainerFactory>().Create(transaction.GetDepartmentType());
                container.Package.DocFlowType = transaction.GetDocFlowType();
                container.Package.TransactionType = transaction;
                container.Package.DocFlowId = docFlowId;
                container.Package.Sender = sender;
                container.Package.Receiver = receiver;
                foreach (var (type, name, text) in documents)
                {
                    var document = p.GetRequiredService<IDocumentFactory>().CreateWithContent(type);
                    document.IdDoc = Guid.NewGuid().ToString();
                    document.OriginalFileName = name;
                    document.Content = new MemoryStream(Encoding.UTF8.GetBytes(text));
                    if (transaction.TryGetCheckSignStrategy(type, out var check))
                        Assert.IsTrue(await p.GetRequiredService<ISignFactory>().Create(new Chooser<SignType, ISign>(check.Type), request).Sign(transaction, document));
                    if (transaction.TryGetDecryptStrategy(type, out var decrypt))
                    {
                        Assert.IsTrue(await p.GetRequiredService<IEncryptFactory>().Create(new Chooser<EncryptionType, IEncrypt>(decrypt.Type), request).Encrypt(document));
                        document.IsDocEncrypted = true;
                    }
                    container.Documents.Add(document);
                }

                var path = Path.Combine(_host.Root, container.ContainerName);
                Directory.CreateDirectory(_host.Root);
                await using var file = File.Create(path);
                await container.SaveAsAsync(file);
                return path;
            });
        }

        private sealed class CertRequest : ISignCertificateRequest, IEncryptCertificateRequest
        {
            private readonly X509Certificate2Tx _signer;
            private readonly X509Certificate2Tx _recipient;

            public CertRequest(X509Certificate2Tx signer, X509Certificate2Tx recipient) => (_signer, _recipient) = (signer, recipient);

            public Task<X509Certificate2Tx> GetCertificate() => Task.FromResult(_signer);

            public Task<IEnumerable<X509Certificate2Tx>> GetCertificates() => Task.FromResult<IEnumerable<X509Certificate2Tx>>(new[] { _recipient });
        }
    }
}
