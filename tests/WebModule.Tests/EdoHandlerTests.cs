/*
 * Drives the EDO handler end to end through the facades the host calls, with a new TestCertStore
 * and EdoHost for each test. Incoming builds department containers with real signing and
 * encryption from the test certificate store. Receive passes them through the input facade and the
 * container handler, and each check reads the stored doc flows and transactions in a fresh scope.
 * Outgoing reports, letters and answers come from the output facade; each test then reloads them
 * or receives them back and checks their mail headers, package ids, encryption and signatures.
 * Seed inserts box1 before any send or receive.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;
using Common.Interfaces.Enums;
using Db.Common.Helpers;
using Db.Interfaces.Entities.MainDb.Common;
using Db.Interfaces.Entities.MainDb.Directions;
using Db.Interfaces.Entities.MainDb.DocFlows.Cyrovel;
using Db.Interfaces.Entities.MainDb.DocFlows.Fss;
using Db.Interfaces.Entities.MainDb.DocFlows.Rpn;
using Db.Interfaces.Entities.MainDb.DocFlows.SocFund;
using Db.Interfaces.Entities.MainDb.Fss;
using Db.Interfaces.MainDb.Base;
using Db.Interfaces.MainDb.Repo.Common;
using Db.Interfaces.MainDb.Repo.Directions;
using Db.Interfaces.MainDb.Repo.Fss;
using EdoHandler.MessageHandler.Exceptions;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.Container.ContainerHandler;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.Reindexation;
using EdoHandler.MessageHandler.Interface.Models;
using EdoHandler.MessageHandler.Interface.Models.Unformal;
using EdoHandler.MessageHandler.Models;
using EdoHandler.MessageHandler.Models.Unformal;
using EdoHandler.MessageHandlerFacade.Interface;
using EdoHandler.Regulations.Interfaces.Factories.Handlers;
using EdoHandler.Regulations.Interfaces.Handlers;
using EdoHandler.Regulations.Interfaces.Handlers.PackageNameParser;
using EdoHandler.Regulations.Models.DbDocFlowsAdapter;
using EdoHandler.Regulations.Models.DbDocFlowsAdapter.Departments;
using FssXmlDecl.Pvso.PvsoSoapSedo;
using IxdeTro.Interface.Base;
using IxdeTro.Interface.Data.InternalAbstract;
using IxdeTro.Interface.Exceptions;
using MK.Interface;
using Microsoft.Extensions.DependencyInjection;
using NUnit.Framework;
using Services.Shared.Interfaces.Generics;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container;
using ZalneTro.Abstractions.Enums;
using ZalneTro.Abstractions.Extensions.Regulations;
using ZalneTro.Abstractions.Factories.Container;
using ZalneTro.Abstractions.Factories.Strategy;
using ZalneTro.Abstractions.Managers;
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
        /// <summary>
        /// Every box-scoped call, seeded row and header check uses this one box name.
        /// </summary>
        private const string Box = "box1";
        /// <summary>
        /// Holds the "sender" certificate (the department's) and the "recipient" certificate (the
        /// subscriber's). Tests remove the recipient to see what still opens without the
        /// subscriber's key.
        /// </summary>
        private TestCertStore _certs;
        private EdoHost _host;
        /// <summary>
        /// When Name matches a document in Incoming, that document's content is replaced after
        /// signing. SetUp resets it to default, whose null Name matches no document, so only the
        /// test that sets it is affected.
        /// </summary>
        private (string Name, string Text) _changedAfterSigning;

        [SetUp]
        public void SetUp()
        {
            // New objects for each test; TearDown disposes both.
            _certs = new TestCertStore();
            _host = new EdoHost();
            _changedAfterSigning = default;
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
            // The expected DepartmentCode 4500 and Okpo 12345678 come from the sender and receiver
            // ids CyrovelLetter gives the container. DocFlowName comes from the тема element of
            // its description document.
            var (path, docFlowId) = await CyrovelLetter();

            await Receive(path);

            // Each read runs in its own scope through InScope, so it sees stored rows.
            var docFlow = await _host.InScope(p => p.GetRequiredService<IDocFlowsRepo<CyrovelDocFlow>>().GetFirstWhereAsync(q => q.DocFlowId == docFlowId));
            Assert.AreEqual((DocFlowState.Approved, true, "4500", "12345678", "Тема"), (docFlow.DocFlowState, docFlow.IsVisible, docFlow.DepartmentCode, docFlow.Okpo, docFlow.DocFlowName));
            await _host.InScope(async p =>
            {
                var transactions = p.GetRequiredService<ITransactionsRepo<CyrovelDocFlow, CyrovelTransInfo>>();
                var letter = await transactions.GetFirstWhereAsync(q => q.DocFlowId == docFlow.Id);
                var document = await transactions.GetMainDocument(letter.Id);
                // TransCode 1 is the letter's transaction. Its main document is letter.txt, not
                // the desc.xml description sent alongside.
                Assert.AreEqual((1, "letter.txt"), (letter.TransCode, document.FileName));
                // The signature check passes and records the thumb of the sender certificate that
                // Incoming signed with.
                Assert.AreEqual((true, _certs.SenderThumb), (document.SignInfos.Single().SignOk, document.SignInfos.Single().CertThumb));
                // The department's certificate is kept for the answers.
                Assert.IsTrue(await p.GetRequiredService<ICertRepo>().CertExistByThumb(_certs.SenderThumb));
            });
        }

        /// <summary>
        /// The movement of a letter that 110 stored (preLoadPackageDescVisualization): 134 describes the doc flow's
        /// state as 110 recorded it and 089 hands the description to the host's desktop checker to visualize.
        /// </summary>
        [Test]
        public async Task MovementOfAStoredLetterGoesToTheDesktopCheckerDescribed()
        {
            var (path, docFlowId) = await CyrovelLetter();
            await Receive(path);

            // LoadPackageDescVisualization is expected to fail because the host has no desktop
            // checker. The failure comes after the description has reached HostMk, so the
            // exception message starts with the no-checker text and HostMk's single Visualized
            // entry holds the expected state text.
            var error = await _host.InScope(async p =>
            {
                var docFlow = await p.GetRequiredService<IDocFlowsRepo<CyrovelDocFlow>>().GetFirstWhereAsync(q => q.DocFlowId == docFlowId);
                return Assert.ThrowsAsync<Exception>(() => p.GetRequiredService<IContentPreFetcher<CyrovelDocFlow>>().LoadPackageDescVisualization(docFlow.Id));
            });

            StringAssert.StartsWith("Не удалось построить визуализацию [No desktop checker on this machine]", error.Message);
            // GetServices returns every registered IMkProvider; OfType picks the host's HostMk,
            // and both Single calls require exactly one such provider with exactly one
            // visualization.
            StringAssert.Contains("Документооборот завершен успешно", _host.Provider.GetServices<IMkProvider>().OfType<EdoHost.HostMk>().Single().Visualized.Single());
        }

        [Test]
        public async Task RpnLetterIsStored()
        {
            // The direction ties box1 and abonent 7701000001770101001 to the recipient
            // certificate, open from a year ago to a year ahead. That abonent id is the box's Inn
            // 7701000001 followed by its Kpp 770101001.
            await Seed(p => p.GetRequiredService<IDirectionsRpnRepo>().InsertAsync(new RpnDirection
            {
                BoxName = Box, AbonentId = "7701000001770101001", AbonentCertificateThumb = _certs.RecipientThumb, OpenFrom = DateTime.Now.AddYears(-1), OpenTo = DateTime.Now.AddYears(1)
            }));
            var docFlowId = Guid.NewGuid().ToString();
            // The receiver id np.7701000001770101001 carries the same abonent id as the direction.
            // The single letter document is signed and encrypted according to the RPN letter's
            // strategies.
            var path = await Incoming(Departments.RPN.DocFlow.LetterRpn.TransactionType.LetterRpn, docFlowId,
                new Subject { Type = "РПН", Id = "rpn" }, new Subject { Type = "природопользователь", Id = "np.7701000001770101001" },
                (Departments.RPN.DocFlow.LetterRpn.DocumentType.LetterRpn, "letter.txt", "Письмо природопользователю"));

            await Receive(path);

            var docFlow = await _host.InScope(p => p.GetRequiredService<IDocFlowsRepo<RpnDocFlow>>().GetFirstWhereAsync(q => q.DocFlowId == docFlowId));
            // No description document is sent, so DocFlowName is the value the handler gives
            // incoming RPN letters, not text from the container.
            Assert.AreEqual((DocFlowState.Approved, true, "Входящее письмо"), (docFlow.DocFlowState, docFlow.IsVisible, docFlow.DocFlowName));
            var document = await _host.InScope(async p =>
            {
                var transactions = p.GetRequiredService<ITransactionsRepo<RpnDocFlow, RpnTransInfo>>();
                return await transactions.GetMainDocument((await transactions.GetFirstWhereAsync(q => q.DocFlowId == docFlow.Id && q.TransCode == 1)).Id);
            });
            Assert.AreEqual(("letter.txt", true), (document.FileName, document.SignInfos.Single().SignOk));
        }

        [Test]
        public async Task FssReportIsBuiltSignedAndEncryptedToTheFund()
        {
            // Seeds the FSS direction, writes report.xml, and builds report.zip from it.
            var (result, saved) = await SendFssReport();

            var sent = File.ReadAllBytes(saved);
            // Header picks the FileName line out of the mail header. The package name parser then
            // decodes the transaction type and sender from that name alone.
            var name = Header(result.MailHeader, "FileName");
            var parsed = _host.Provider.GetRequiredService<IPackageNameParser>().ParseName(name);
            Assert.AreSame(Departments.FSS.DocFlow.Report.TransactionType.Report, parsed.TransactionType);
            // The sender id is tax. followed by 7701000001, which is both the request's fc_rns and
            // the box's Inn.
            Assert.AreEqual("tax.7701000001", parsed.SenderId);
            // To is the box's FssEmail from Seed.
            Assert.AreEqual("fss@mail", Header(result.MailHeader, "To"));

            // Receiving the sent container back is what stores its doc flow; the id returned is
            // the one the package carries.
            var docFlowId = await ReceiveSent(saved, name);
            var docFlow = await _host.InScope(p => p.GetRequiredService<IDocFlowsRepo<FssDocFlow>>().GetFirstWhereAsync(q => q.DocFlowId == docFlowId));
            // Rns comes from fc_rns and Filename from the form file. DocFlowName is expected to be
            // the 4-ФСС form name.
            Assert.AreEqual(("7701000001", "report.xml", "4-ФСС"), (docFlow.Rns, docFlow.Filename, docFlow.DocFlowName));
            var report = await _host.InScope(p => p.GetRequiredService<ITransactionsRepo<FssDocFlow, FssTransInfo>>().GetFirstWhereAsync(q => q.DocFlowId == docFlow.Id));
            Assert.AreEqual((1, DocFlowState.Approved), (report.TransCode, report.State));

            // SentToTheDepartment removes the recipient key, so it has to be the last step; after
            // that the subscriber could no longer decrypt anything it receives.
            await SentToTheDepartment(sent, name, Departments.FSS.DocFlow.Report.DocumentType.Report);
        }

        [Test]
        public async Task FssReportSavedOverAnOlderLargerFileIsAWholeContainer()
        {
            // Puts a 1 << 20 = 1,048,576 byte file at report.zip, the same path SendFssReport
            // saves to. Loading the saved bytes as a whole container then shows the new container
            // fully replaced the larger old file.
            File.WriteAllBytes(Path.Combine(_host.Root, "report.zip"), new byte[1 << 20]);

            var (result, saved) = await SendFssReport();

            await SentToTheDepartment(File.ReadAllBytes(saved), Header(result.MailHeader, "FileName"), Departments.FSS.DocFlow.Report.DocumentType.Report);
        }

        [Test]
        public async Task StatReportIsBuiltSignedAndEncryptedToTheTogs()
        {
            // Besides the statistics direction, the seed stores the TOGS certificate in the cert
            // repo through DepartmentCertificate, as FssDirection does for the fund. The fc_
            // values name TOGS 4500, OKPO 12345678, OKUD 0601013 and form П-1.
            var (result, saved) = await SendReport(async p =>
                {
                    await StatDirection(p);
                    await DepartmentCertificate(p);
                }, Departments.CYROVEL.DocFlow.Report.TransactionType.Report, Departments.CYROVEL.DocFlow.Report.DocumentType.Report, "stat.xml",
                "<?xml version=\"1.0\" encoding=\"utf-8\"?><report><title><item name=\"okpo\" value=\"12345678\"/></title></report>",
                new Dictionary<string, string> { ["fc_togs"] = "4500", ["fc_okpo"] = "12345678", ["fc_okud"] = "0601013", ["fc_form_name"] = "П-1" });

            var sent = File.ReadAllBytes(saved);
            var name = Header(result.MailHeader, "FileName");
            var parsed = _host.Provider.GetRequiredService<IPackageNameParser>().ParseName(name);
            // The receiver is TOGS 4500 and the sender jalmevo. followed by OKPO 12345678,
            // matching both fc_ values and the direction. The cast gives the tuple's first element
            // the same type as the expected one, since tuple equality compares element types as
            // well as values.
            Assert.AreEqual((Departments.CYROVEL.DocFlow.Report.TransactionType.Report, "jalmevo.12345678", "4500"),
                ((ZalneTro.Abstractions.Abstract.TransactionType)parsed.TransactionType, parsed.SenderId, parsed.ReceiverId));
            // To is the box's StatEmail, and X-File-Type carries fc_form_name П-1.
            Assert.AreEqual(("stat@mail", "П-1"), (Header(result.MailHeader, "To"), Header(result.MailHeader, "X-File-Type")));

            var docFlowId = await ReceiveSent(saved, name);
            var docFlow = await _host.InScope(p => p.GetRequiredService<IDocFlowsRepo<CyrovelDocFlow>>().GetFirstWhereAsync(q => q.DocFlowId == docFlowId));
            // DepartmentCode is TOGS 4500 from the package, and Filename is the form file's name.
            Assert.AreEqual(("4500", "stat.xml"), (docFlow.DepartmentCode, docFlow.Filename));
            var report = await _host.InScope(p => p.GetRequiredService<ITransactionsRepo<CyrovelDocFlow, CyrovelTransInfo>>().GetFirstWhereAsync(q => q.DocFlowId == docFlow.Id));
            Assert.AreEqual(1, report.TransCode);
            await SentToTheDepartment(sent, name, Departments.CYROVEL.DocFlow.Report.DocumentType.Report);
        }

        [Test]
        public async Task UnformalLetterIsBuiltWithItsAttachment()
        {
            await Seed(StatDirection);
            // The attachment is written as ASCII and read back below in code page 1251. ASCII
            // bytes decode the same in both, so the text compares equal.
            var attachment = Path.Combine(_host.Root, "scan.pdf");
            File.WriteAllBytes(attachment, Encoding.ASCII.GetBytes("%PDF-1.4 scan"));
            var saved = Path.Combine(_host.Root, "unformal.zip");

            // Two mail files give the description and letter documents from plain text, and the
            // PDF comes from a file path. AdditionalData names TOGS 4500 and OKPO 12345678, which
            // the package's ids must show below.
            await _host.InScope(p => p.GetRequiredService<IOutputHandlerFacade>().CreateUnformalPackage(new UnformalContainerParams
            {
                TransactionType = Departments.CYROVEL.DocFlow.LetterRespondent.TransactionType.Letter, BoxName = Box, SavePath = saved,
                AdditionalData = new Dictionary<string, string> { ["fc_togs"] = "4500", ["fc_okpo"] = "12345678" },
                MailFiles = new List<IMailFile>
                {
                    new MailFile { DocumentType = Departments.CYROVEL.DocFlow.LetterRespondent.DocumentType.LetterDescription, FileContent = "Запрос" },
                    new MailFile { DocumentType = Departments.CYROVEL.DocFlow.LetterRespondent.DocumentType.Letter, FileContent = "Текст письма" }
                },
                AttachmentsInfo = new List<IRegulationDocumentInfo>
                {
                    new RegulationDocumentInfo
                    {
                        Info = new EdoHandler.MessageHandler.Models.FileInfo { FilePath = attachment, OriginalFileName = "scan.pdf" },
                        Type = Departments.CYROVEL.DocFlow.LetterRespondent.DocumentType.LetterApplication
                    }
                }
            }));

            await _host.InScope(async p =>
            {
                // The saved zip is loaded back in the Out direction, as the other checks of
                // outgoing containers do.
                var container = await p.GetRequiredService<IContainerLoader>().LoadContainer("unformal.zip", File.OpenRead(saved), LoadContainerDirection.Out);
                Assert.AreSame(Departments.CYROVEL.DocFlow.LetterRespondent.TransactionType.Letter, container.Package.TransactionType);
                Assert.AreEqual(("jalmevo.12345678", "4500"), (container.Package.Sender.Id, container.Package.Receiver.Id));
                // Reads the single document of the given type as text in code page 1251. Single
                // fails if the type is missing or repeated.
                string Text(DocumentType type) => new StreamReader(container.Documents.Single(q => q.DocumentType == type).Content, Encoding.GetEncoding(1251)).ReadToEnd();
                Assert.AreEqual("%PDF-1.4 scan", Text(Departments.CYROVEL.DocFlow.LetterRespondent.DocumentType.LetterApplication));
                Assert.AreEqual("Текст письма", Text(Departments.CYROVEL.DocFlow.LetterRespondent.DocumentType.Letter));
                // The description document is built from the first mail file's text, so the check
                // only looks for that text inside its тема element.
                StringAssert.Contains("<тема>Запрос</тема>", Text(Departments.CYROVEL.DocFlow.LetterRespondent.DocumentType.LetterDescription));
            });
        }

        [Test]
        public async Task FssResultOfTheReportIsStoredOnItsDocFlow()
        {
            // The report is sent and received back first, so an FSS doc flow with this id exists
            // for the result to join.
            var (result, saved) = await SendFssReport();
            var docFlowId = await ReceiveSent(saved, Header(result.MailHeader, "FileName"));

            // The result comes from fss to insurer tax.7701000001 under the report's doc flow id,
            // with the acceptance notification as its only document.
            var path = await Incoming(Departments.FSS.DocFlow.Report.TransactionType.DownloadResult, docFlowId,
                new Subject { Type = "фсс", Id = "fss" }, new Subject { Type = "страхователь", Id = "tax.7701000001" },
                (Departments.FSS.DocFlow.Report.DocumentType.AcceptanceForProcessingNotification, "protocol.xml", "<протокол>принят</протокол>"));
            await Receive(path);

            var docFlow = await _host.InScope(p => p.GetRequiredService<IDocFlowsRepo<FssDocFlow>>().GetFirstWhereAsync(q => q.DocFlowId == docFlowId));
            Assert.AreEqual(DocFlowState.Approved, docFlow.DocFlowState);
            // TransCode 5 is expected for the result's transaction; the report itself was
            // TransCode 1.
            var answer = await _host.InScope(p => p.GetRequiredService<ITransactionsRepo<FssDocFlow, FssTransInfo>>().GetFirstWhereAsync(q => q.DocFlowId == docFlow.Id && q.TransCode == 5));
            Assert.AreEqual(DocFlowState.Approved, answer.State);
            var protocol = await _host.InScope(p => p.GetRequiredService<ITransactionsRepo<FssDocFlow, FssTransInfo>>().GetMainDocument(answer.Id));
            Assert.AreEqual("protocol.xml", protocol.FileName);
            // The protocol's signature checks against the sender certificate that signed it in
            // Incoming.
            Assert.AreEqual((true, _certs.SenderThumb), (protocol.SignInfos.Single().SignOk, protocol.SignInfos.Single().CertThumb));
        }

        [Test]
        public async Task FssDeliveryNoticeIsResignedByTheSubscriber()
        {
            var (result, saved) = await SendFssReport();
            var docFlowId = await ReceiveSent(saved, Header(result.MailHeader, "FileName"));
            var path = await Incoming(Departments.FSS.DocFlow.Report.TransactionType.DownloadNotice, docFlowId,
                new Subject { Type = "фсс", Id = "fss" }, new Subject { Type = "страхователь", Id = "tax.7701000001" },
                (Departments.FSS.DocFlow.Report.DocumentType.DownloadNotice, "notice.xml", "<извещение>доставлен</извещение>"));
            // Passing mid-3 fixes the MId stored for the notice, so the resign answer can name it
            // as its parent.
            await Receive(path, "mid-3");
            var answer = Path.Combine(_host.Root, "answer.zip");

            // CreateResign takes the received notice's file, name and mid, and writes the
            // subscriber's answer to answer.zip under the DownloadNotice transaction.
            var header = (await _host.InScope(p => p.GetRequiredService<IOutputHandlerFacade>().CreateResign(new ResignCreateParamBasedOn
            {
                BaseContainerName = Path.GetFileName(path), BaseContainerPath = path, BaseContainerMid = "mid-3", DocFlowId = docFlowId,
                Info = new BaseCreateInfo { TransactionType = Departments.FSS.DocFlow.Report.TransactionType.DownloadNotice, BoxName = Box, SavePath = answer }
            }))).MailHeader;

            // X-Parent-Mid repeats the mid the notice was received with.
            Assert.AreEqual("mid-3", Header(header, "X-Parent-Mid"));
            await _host.InScope(async p =>
            {
                var loader = p.GetRequiredService<IContainerLoader>();
                var notice = await loader.LoadContainer("notice.zip", File.OpenRead(path), LoadContainerDirection.Out);
                var container = await loader.LoadContainer(Header(header, "FileName"), File.OpenRead(answer), LoadContainerDirection.Out);
                Assert.AreSame(Departments.FSS.DocFlow.Report.TransactionType.DownloadNoticeNotice, container.Package.TransactionType);
                Assert.AreEqual(docFlowId, container.Package.DocFlowId);
                // The subscriber signs the fund's signature of the notice; the answer carries the signature alone.
                var signature = container.Documents.Single().DigitalSignatures.Single().Content;
                var signed = notice.Documents.Single().DigitalSignatures.Single().Content;
                // Both streams go back to position 0 so the detached check reads the signed data
                // and the signature from their start.
                signed.Position = signature.Position = 0;
                // Verifies the answer's signature as a detached PKCS#7 signature over the fund's
                // notice signature bytes; the single signer must be valid and carry the recipient
                // thumb.
                var signer = p.GetRequiredService<IIxdeTro>().VerifySign.Pkcs7.VerifyDetached(signed, signature, null).Signers.Single();
                Assert.AreEqual((true, _certs.RecipientThumb), (signer.IsValidSign, signer.SignerCert.Thumbprint));
            });
        }

        [Test]
        public async Task FssNoticeIsConvertedAndItsReadingConfirmedThroughTheHostsSender()
        {
            await Seed(FssDirection);
            // The "N" format gives 32 hex digits without dashes, the same length the assertion
            // below expects of the group guid.
            var docFlowId = Guid.NewGuid().ToString("N");
            // One fund message: NeedConfirm asks for a reading confirmation, RecipientId is the
            // insurer 7701000001, and the confirmation must quote the Uuid. Message holds the
            // notice text as base64 of its UTF-8 bytes.
            var message = new SoapEnvelopePvsoSedo
            {
                Body = new SoapBodyPvsoSedo
                {
                    SedoMessage = new SedoMessage
                    {
                        Result = new SedoMessageResult
                        {
                            Uuid = "5e7a0c1e-0000-4000-8000-000000000001", MessageType = 1, MessageDate = DateTime.Now, RecipientId = "7701000001", NeedConfirm = true,
                            Message = Convert.ToBase64String(Encoding.UTF8.GetBytes("<извещение>о страховом случае</извещение>"))
                        }
                    }
                }
            };
            var envelope = new MemoryStream();
            // The serialized envelope becomes the notice document's text. Incoming leaves it
            // unsigned because its check-sign strategy is SOAP.
            new System.Xml.Serialization.XmlSerializer(typeof(SoapEnvelopePvsoSedo)).Serialize(envelope, message);
            var path = await Incoming(Departments.FSS.DocFlow.Notification.TransactionType.NoticeFSS, docFlowId,
                new Subject { Type = "фсс", Id = "fss" }, new Subject { Type = "страхователь", Id = "tax.7701000001" },
                (Departments.FSS.DocFlow.Notification.DocumentType.NoticeFSS, "notice.xml", Encoding.UTF8.GetString(envelope.ToArray())));
            // The host's mail receiver keeps the notice in its tables for the conversion.
            await _host.InScope(async p =>
            {
                // The table row, e-mail and e-mail file are joined by docFlowId and by the e-mail
                // id mail-1; the file row holds the container's bytes under its file name.
                await p.GetRequiredService<IFssTableRepo>().InsertAsync(new FssTable { DocFlowId = docFlowId, BoxName = Box, Date = DateTime.Now, Rns = "7701000001" });
                await p.GetRequiredService<IEmailsRepo>().InsertAsync(new Emails { Id = "mail-1", MId = "mid-1", DocFlowId = docFlowId, DocType = 1, DateOf = DateTime.Now });
                await p.GetRequiredService<IEmailFilesRepo>().InsertAsync(new EmailFile { EmailId = "mail-1", FileName = Path.GetFileName(path), Content = File.ReadAllBytes(path) });
            });

            // SendResponse converts the stored notice and sends the confirmation, which lands in
            // the host's Sent list.
            await _host.InScope(p => p.GetRequiredService<IFssResponseSender>().SendResponse(docFlowId, Box));

            // The notice was converted into its doc flow, and the reading confirmation went to the host's transport.
            var notice = await _host.InScope(p => p.GetRequiredService<IDocFlowsRepo<FssDocFlow>>().GetFirstWhereAsync(q => q.DocFlowId == docFlowId));
            // In the notices group, which lists one row a group guid.
            Assert.AreEqual((3, 32), (notice.GroupId.Value, notice.GroupGuid?.Length ?? 0));
            var sent = _host.Sent.FssResponses.Single();
            // Exactly one FSS response is expected. Its headers name the box, the notice's doc
            // flow id and transaction code 2.
            Assert.AreEqual((Box, docFlowId, "2"), (sent.BoxName, Header(sent.Headers, "X-DocFlow-Id"), Header(sent.Headers, "X-Tran-Code")));
            await _host.InScope(async p =>
            {
                // The confirmation is loaded from the sent bytes in memory, under the FileName its
                // headers give.
                var container = await p.GetRequiredService<IContainerLoader>().LoadContainer(Header(sent.Headers, "FileName"), new MemoryStream(sent.Content), LoadContainerDirection.Out);
                Assert.AreSame(Departments.FSS.DocFlow.Notification.TransactionType.ReadingConfirmation, container.Package.TransactionType);
                var envelope = System.Xml.Linq.XDocument.Load(container.Documents.Single().Content);
                // Signed in its SOAP header with the subscriber's certificate, confirming the notice's message.
                var subscriber = p.GetRequiredService<IIxdeTro>().IxdeTroCertificateOperations.OpenStore(StoreLocation.CurrentUser).FindByThumb(_certs.RecipientThumb);
                // BinarySecurityToken must hold the subscriber certificate's RawData in base64, so
                // the embedded certificate is the recipient's. SingleOrDefault then requires at
                // most one SignatureValue, and IsNotNull at least one.
                Assert.AreEqual(Convert.ToBase64String(subscriber.RawData), envelope.Descendants().Single(q => q.Name.LocalName == "BinarySecurityToken").Value);
                Assert.IsNotNull(envelope.Descendants().SingleOrDefault(q => q.Name.LocalName == "SignatureValue"));
                // The message element is base64 of UTF-8 text; decoded, it must quote the fund
                // message's uuid.
                var confirmation = Encoding.UTF8.GetString(Convert.FromBase64String(envelope.Descendants().Single(q => q.Name.LocalName == "message").Value));
                StringAssert.Contains("<uuid>5e7a0c1e-0000-4000-8000-000000000001</uuid>", confirmation);
            });
        }

        [Test]
        public async Task FssDocFlowsHaveNoReindexation()
        {
            var (result, saved) = await SendFssReport();
            await ReceiveSent(saved, Header(result.MailHeader, "FileName"));

            // Only the statistics agency's reports are reindexed.
            Assert.ThrowsAsync<NotSupportedReindexationException>(() =>
                _host.InScope(p => p.GetRequiredService<IReindexateCaller>().ReindexateAsync(Departments.DepartmentType.Fss, Box)));
        }

        /// <summary>
        /// A 4-FSS report from its form file, as the host asks for it; the request gives the insurer's registration
        /// number.
        /// </summary>
        private Task<(IOutputHandlerResult Result, string Saved)> SendFssReport() =>
            SendReport(FssDirection, Departments.FSS.DocFlow.Report.TransactionType.Report, Departments.FSS.DocFlow.Report.DocumentType.Report,
                "report.xml", "<?xml version=\"1.0\" encoding=\"utf-8\"?><Файл><Документ КНД=\"1110018\"/></Файл>",
                new Dictionary<string, string> { ["fc_rns"] = "7701000001" });

        /// <summary>
        /// An outgoing report built by 110's output facade from its form file, over the seeded box and direction.
        /// </summary>
        private async Task<(IOutputHandlerResult Result, string Saved)> SendReport(Func<IServiceProvider, Task> seed, TransactionType transactionType,
            DocumentType type, string fileName, string xml, Dictionary<string, string> additionalData)
        {
            // Seeds before writing the form. The container path is the form path with .zip, so
            // report.xml is saved as report.zip in the host's root.
            await Seed(seed);
            var form = Path.Combine(_host.Root, fileName);
            File.WriteAllText(form, xml);
            var saved = Path.ChangeExtension(form, ".zip");

            // The form file is the main document, there are no attachments, and AdditionalData
            // carries the fc_ values for the department's ids.
            var result = await _host.InScope(p => p.GetRequiredService<IOutputHandlerFacade>().CreateOutputMessageFiles(new ContainerCreateParam
            {
                Info = new BaseCreateInfo { TransactionType = transactionType, BoxName = Box, SavePath = saved },
                MainDocumentInfo = new RegulationDocumentInfo
                {
                    Info = new EdoHandler.MessageHandler.Models.FileInfo { FilePath = form, OriginalFileName = fileName },
                    Type = type
                },
                AttachmentsInfo = new List<IRegulationDocumentInfo>(),
                AdditionalData = additionalData
            }));
            // The result's MailHeader gives the package name and addresses, and saved is where the
            // container was written.
            return (result, saved);
        }

        [Test]
        public async Task SocFundProcessingResultIsStoredOnTheEfsDocFlow()
        {
            // A dashed Guid string. The FSS notice test uses the "N" format instead.
            var docFlowId = Guid.NewGuid().ToString();
            await Seed(async p =>
            {
                // A Type 2 PFR direction with RegNo 087001000001 and Destination PFR-001, the ids
                // the incoming result uses as receiver and sender.
                await p.GetRequiredService<IDirectionsPfrRepo>().InsertAsync(new PfrDirections
                {
                    BoxName = Box, Type = 2, RegNo = "087001000001", Etk = 1, Destination = "PFR-001", OpenFrom = DateTime.Now.AddYears(-1), OpenTo = DateTime.Now.AddYears(1)
                });
                // Ties the sender thumb, which signs the incoming result, to PFR-001 for box1.
                await p.GetRequiredService<IOrgCertRepo>().InsertAsync(new OrgCert { BoxName = Box, Destination = "PFR-001", Thumb = _certs.SenderThumb });
                // The EFS-1 report's doc flow as its sending left it (the format check that describes an EFS report
                // is the host's MK, which the stand-in does not stand in for).
                await p.GetRequiredService<IDbDocFlowsAdapterFactory>().GetProvider(Departments.DepartmentType.Pfr).SaveContentToDb(new DbDocFlowsAdapterData
                {
                    BoxName = Box, DocFlowId = docFlowId, DocFlowType = Departments.PFR.DocFlow.DocFlowType.ReportEfs, Description = "ЕФС-1",
                    FileName = "efs.xml", SendDate = DateTime.Now, SupportObject = new SocFundDocFlowAdapterData { Rns = "087001000001" }
                });
            });
            // The processing result joins the EFS doc flow saved just above through the shared
            // docFlowId.
            var path = await Incoming(Departments.PFR.DocFlow.ReportEfs.TransactionType.ProcessingResult, docFlowId,
                new Subject { Type = "ПФР", Id = "PFR-001" }, new Subject { Type = "страхователь", Id = "087001000001" },
                (Departments.PFR.DocFlow.ReportEfs.DocumentType.ChekingResult, "protocol.xml", "<протокол>принят</протокол>"));

            await Receive(path);

            var docFlow = await _host.InScope(p => p.GetRequiredService<IDocFlowsRepo<SocFundDocFlow>>().GetFirstWhereAsync(q => q.DocFlowId == docFlowId));
            Assert.AreEqual(DocFlowState.Approved, docFlow.DocFlowState);
            var protocol = await _host.InScope(async p =>
            {
                var transactions = p.GetRequiredService<ITransactionsRepo<SocFundDocFlow, SocFundTransInfo>>();
                // TransCode 5 is expected for the result's transaction, as with the FSS report's
                // result.
                return await transactions.GetMainDocument((await transactions.GetFirstWhereAsync(q => q.DocFlowId == docFlow.Id && q.TransCode == 5)).Id);
            });
            Assert.AreEqual("protocol.xml", protocol.FileName);
        }

        /// <summary>
        /// With only the department's key left the document still opens, so it was encrypted to the department's
        /// certificate; it is signed by the subscriber's.
        /// </summary>
        private async Task SentToTheDepartment(byte[] sent, string name, DocumentType type)
        {
            // After this nothing addressed only to the subscriber can be opened, so callers run
            // this as their last step.
            _certs.Remove("recipient");
            await _host.InScope(async p =>
            {
                // The document must still be encrypted as loaded; UnpackAndDecrypt then has only
                // the sender key left to open it with.
                var container = await p.GetRequiredService<IContainerLoader>().LoadContainerOriginal(name, new MemoryStream(sent));
                Assert.IsTrue(container.Documents.Single(q => q.DocumentType == type).IsDocEncrypted);
                await container.UnpackAndDecrypt(null, LoadContainerDirection.In);
                var document = container.Documents.Single(q => q.DocumentType == type);
                // CheckSign applies the transaction type's rules to the decrypted document; its
                // single result's single signer must be valid and carry the recipient thumb.
                var signer = (await p.GetRequiredService<ICheckSignManager>().CheckSign(container.Package.TransactionType, document)).Single().VerifyResult.Signers.Single();
                Assert.AreEqual((true, _certs.RecipientThumb), (signer.IsValidSign, signer.SignerCert.Thumbprint));
            });
        }

        /// <summary>
        /// Splits on Environment.NewLine and returns the text after "name: " on the one line that
        /// starts with it; for example "To: fss@mail" gives fss@mail. Single throws if the header
        /// is missing or repeated.
        /// </summary>
        private static string Header(string header, string name) =>
            header.Split(Environment.NewLine).Single(q => q.StartsWith(name + ": ")).Substring(name.Length + 2);

        /// <summary>
        /// The host hands its sent container to the same two calls as one that came in: the subscriber's own
        /// certificate is among the recipients, so it is read back and its doc flow stored.
        /// </summary>
        private async Task<string> ReceiveSent(string path, string name)
        {
            // The copy takes the mail header's FileName, so the input facade sees the package name
            // the parser reads, while the file at path stays in place.
            var copy = Path.Combine(_host.Root, name);
            File.Copy(path, copy);
            // Returns the DocFlowId the input facade reports for the container.
            return (await Receive(copy)).DocFlowId;
        }

        /// <summary>
        /// The box's exchange with the fund as insurer 7701000001, with the fund's certificate.
        /// </summary>
        private async Task FssDirection(IServiceProvider p)
        {
            // The abonent certificate is the recipient's and the fund's is the sender's. So
            // outgoing reports are encrypted to the sender key, and fund documents signed with it
            // check against the direction.
            await p.GetRequiredService<IDirectionsFssRepo>().InsertAsync(new Db.Interfaces.Entities.MainDb.Directions.FssDirection
            {
                BoxName = Box, Rns = "7701000001", AbonentCertificateThumb = _certs.RecipientThumb, FssRegNo = "fss",
                FssCertificateThumb = _certs.SenderThumb, OpenFrom = DateTime.Now.AddYears(-1), OpenTo = DateTime.Now.AddYears(1)
            });
            // Also stores the fund's certificate in the cert repo.
            await DepartmentCertificate(p);
        }

        /// <summary>
        /// The box's exchange with TOGS 4500 as respondent 12345678, with the TOGS's certificate.
        /// </summary>
        private async Task StatDirection(IServiceProvider p)
        {
            // The statistics direction is kept in the PFR directions table with Type 3.
            // Destination 4500 and RegNo 12345678 are the TOGS and OKPO that the containers use.
            await p.GetRequiredService<IDirectionsPfrRepo>().InsertAsync(new PfrDirections
            {
                BoxName = Box, Type = 3, Destination = "4500", RegNo = "12345678", OpenFrom = DateTime.Now.AddYears(-1), OpenTo = DateTime.Now.AddYears(1)
            });
            // The TOGS certificate is the sender thumb, tied to Destination 4500.
            await p.GetRequiredService<IOrgCertRepo>().InsertAsync(new OrgCert { BoxName = Box, Destination = "4500", Thumb = _certs.SenderThumb });
        }

        /// <summary>
        /// The department's certificate as the main database holds it for a direction.
        /// </summary>
        private async Task DepartmentCertificate(IServiceProvider p)
        {
            // Read from the current user's store by thumb, so the raw bytes and validity range
            // stored below come from the certificate itself.
            var cert = p.GetRequiredService<IIxdeTro>().IxdeTroCertificateOperations.OpenStore(StoreLocation.CurrentUser).FindByThumb(_certs.SenderThumb);
            // Stores the thumb in lower case, with the certificate's raw bytes and its NotBefore
            // and NotAfter dates.
            await p.GetRequiredService<ICertRepo>().InsertAsync(new Cert
            {
                Thumb = _certs.SenderThumb.ToLower(), Cn = "sender", Content = cert.RawData, Before = cert.NotBefore, After = cert.NotAfter, CodeImns = "-"
            });
        }

        [Test]
        public async Task ContainerNotEncryptedToTheSubscriberIsRefusedAndNothingStored()
        {
            var (path, docFlowId) = await CyrovelLetter();
            // Kept so the test can show the refused receive left the file unchanged.
            var original = File.ReadAllBytes(path);
            // With the recipient key gone the subscriber cannot decrypt, so Receive fails at its
            // first call, before the container handler runs.
            _certs.Remove("recipient");

            Assert.ThrowsAsync<IxdeTroException>(() => Receive(path));

            // The refused container must be byte for byte as it was, and no doc flow may exist
            // under its id.
            CollectionAssert.AreEqual(original, File.ReadAllBytes(path));
            Assert.IsNull(await _host.InScope(p => p.GetRequiredService<IDocFlowsRepo<CyrovelDocFlow>>().GetFirstWhereAsync(q => q.DocFlowId == docFlowId)));
        }

        [Test]
        public async Task LetterWhoseSignatureDoesNotCheckIsStoredWithTheFailedSignature()
        {
            // Incoming signs letter.txt, then swaps in this text before encrypting, so the
            // delivered content no longer matches its signature.
            _changedAfterSigning = ("letter.txt", "Письмо, изменённое после подписи");
            var (path, docFlowId) = await CyrovelLetter();

            await Receive(path);

            // The signature's check is recorded with the document; the letter is stored all the same.
            var document = await _host.InScope(async p =>
            {
                var transactions = p.GetRequiredService<ITransactionsRepo<CyrovelDocFlow, CyrovelTransInfo>>();
                var docFlow = await p.GetRequiredService<IDocFlowsRepo<CyrovelDocFlow>>().GetFirstWhereAsync(q => q.DocFlowId == docFlowId);
                return await transactions.GetMainDocument((await transactions.GetFirstWhereAsync(q => q.DocFlowId == docFlow.Id)).Id);
            });
            // SignOk is false, yet the signer's thumb is still recorded as the sender's.
            Assert.AreEqual((false, _certs.SenderThumb), (document.SignInfos.Single().SignOk, document.SignInfos.Single().CertThumb));
        }

        /// <summary>
        /// A letter of the statistics agency to the box's respondent, with its direction in the main database.
        /// </summary>
        private async Task<(string Path, string DocFlowId)> CyrovelLetter()
        {
            // The stat direction seeds the box. The receiver id 1.12345678 carries the respondent
            // OKPO, and the sender id carries TOGS 4500.
            await Seed(StatDirection);
            var docFlowId = Guid.NewGuid().ToString();
            // Two documents: the letter, and a description whose тема element gives the doc flow
            // its name.
            var path = await Incoming(Departments.CYROVEL.DocFlow.LetterAgencyFSGS.TransactionType.Letter, docFlowId,
                new Subject { Type = "ТОГС", Id = "4500" }, new Subject { Type = "респондент", Id = "1.12345678" },
                (Departments.CYROVEL.DocFlow.LetterAgencyFSGS.DocumentType.Letter, "letter.txt", "Письмо респонденту"),
                (Departments.CYROVEL.DocFlow.LetterAgencyFSGS.DocumentType.LetterDescription, "desc.xml", "<описание><тема>Тема</тема></описание>"));
            return (path, docFlowId);
        }

        private async Task Seed(Func<IServiceProvider, Task> more)
        {
            await _host.InScope(async p =>
            {
                // StatKeyId and PfrKeyId both hold the recipient thumb. The department addresses
                // supply the To headers that outgoing reports are checked against.
                await p.GetRequiredService<IBoxesRepo>().InsertAsync(new Boxes
                {
                    Id = Box, OrgName = "ООО Тест", Inn = "7701000001", Kpp = "770101001", Email = "box1@mail", StatEmail = "stat@mail",
                    FssEmail = "fss@mail", RpnEmail = "rpn@mail", PfrEmail = "pfr@mail", StatKeyId = _certs.RecipientThumb, PfrKeyId = _certs.RecipientThumb
                });
                // Extra rows are added in the same scope, after the box.
                await more(p);
            });
        }

        /// <summary>
        /// The host's two calls for a container that came in: decrypt and check it, then store it.
        /// </summary>
        private async Task<IInputMessageHandlerResult> Receive(string path, string mid = null)
        {
            var name = Path.GetFileName(path);
            // The input facade is resolved straight from the host's provider, and the container
            // handler runs in its own scope. Both read the same file at path under the same name
            // and box.
            var result = await _host.Provider.GetRequiredService<IInputMessageHandlerFacade>().ProcessInputContainer(new InputContainerInfo
            {
                Path = path, Name = name, BoxName = Box, DateReceived = DateTime.Now, MessageId = "1"
            });
            await _host.InScope(p => p.GetRequiredService<IContainerHandlerFacade>().ProcessContainerAsync(new ContainerHandlerParams
            {
                ContainerStreamPath = path, ContainerName = name, BoxName = Box, SentDate = DateTime.Now, MessageId = "1", MId = mid ?? Guid.NewGuid().ToString()
            }));
            // Returns the input facade's result, whose DocFlowId ReceiveSent hands back.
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
                // Opens the current user's store, where the test certificate store's sender and
                // recipient certificates are looked up by thumb.
                var store = p.GetRequiredService<IIxdeTro>().IxdeTroCertificateOperations.OpenStore(StoreLocation.CurrentUser);
                var request = new CertRequest(store.FindByThumb(_certs.SenderThumb), store.FindByThumb(_certs.RecipientThumb));
                // The container type follows the transaction's department, and the package's doc
                // flow type follows the transaction.
                var container = p.GetRequiredService<IContainerFactory>().Create(transaction.GetDepartmentType());
                container.Package.DocFlowType = transaction.GetDocFlowType();
                container.Package.TransactionType = transaction;
                container.Package.DocFlowId = docFlowId;
                container.Package.Sender = sender;
                container.Package.Receiver = receiver;
                foreach (var (type, name, text) in documents)
                {
                    // Each document gets a new IdDoc, its file name, and its text as UTF-8 bytes.
                    var document = p.GetRequiredService<IDocumentFactory>().CreateWithContent(type);
                    document.IdDoc = Guid.NewGuid().ToString();
                    document.OriginalFileName = name;
                    document.Content = new MemoryStream(Encoding.UTF8.GetBytes(text));
                    // The fund's SOAP envelopes are left unsigned here.
                    if (transaction.TryGetCheckSignStrategy(type, out var check) && check.Type != SignType.Soap)
                        Assert.IsTrue(await p.GetRequiredService<ISignFactory>().Create(new Chooser<SignType, ISign>(check.Type), request).Sign(transaction, document));
                    // The swap happens after signing and before encryption, so the encrypted
                    // content is the changed text that the signature no longer covers.
                    if (_changedAfterSigning.Name == name)
                        document.Content = new MemoryStream(Encoding.UTF8.GetBytes(_changedAfterSigning.Text));
                    // Only document types with a decrypt strategy are encrypted, and
                    // IsDocEncrypted is set only after Encrypt returns true.
                    if (transaction.TryGetDecryptStrategy(type, out var decrypt))
                    {
                        Assert.IsTrue(await p.GetRequiredService<IEncryptFactory>().Create(new Chooser<EncryptionType, IEncrypt>(decrypt.Type), request).Encrypt(document));
                        document.IsDocEncrypted = true;
                    }
                    // Each document joins the container in the order given.
                    container.Documents.Add(document);
                }

                // The file takes the container's own ContainerName in the host's root, which is
                // created first if absent.
                var path = Path.Combine(_host.Root, container.ContainerName);
                Directory.CreateDirectory(_host.Root);
                // await using closes the file after SaveAsAsync finishes and before the path is
                // handed back.
                await using var file = File.Create(path);
                await container.SaveAsAsync(file);
                return path;
            });
        }

        /// <summary>
        /// One object answers both the sign and the encrypt factories: GetCertificate gives the
        /// signer, and GetCertificates a one-element list with the recipient.
        /// </summary>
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
