/*
 * Builds outgoing transactions through the transaction builder module, with an in-memory flow
 * store in place of the database. Each test then inspects the package description, the stored
 * documents and the signing data that were produced. SetUp gives each test a fresh temporary root,
 * file provider and DocFlowStore. Tests that answer an earlier transaction first add its
 * JSON-serialized TransInfo to the store with transaction type 1. A missing row makes the build
 * fail with a message naming type 1. Store writes input bytes through the same file provider the
 * builder reads, and ReadText reads produced documents back. BuildInfo supplies the common
 * request: the Fss department, the RNS under "rnsRegNum", and a thumbprint mapped to that RNS.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Common.Interfaces.Enums;
using CommonModule.Interfaces.Config.Enum;
using CommonModule.Interfaces.MsgInterfaces;
using CommonModule.Interfaces.PackageDesc.DocDesc;
using CommonModule.Reglament.Department.Fss.Edo.NotifyFss;
using CommonModule.Reglament.Department.Fss.Edo.SubNotify;
using DbAbstr.Interfaces;
using DbAbstr.Interfaces.Exception;
using DbAbstr.Interfaces.TblDecl;
using DbAbstr.Interfaces.TblOpertator;
using DepInj.Interfaces;
using FileProvider.Interfaces;
using FssXmlDecl.Pvso.PutMessageRequest;
using FssXmlDecl.ReadRequest;
using SubNoticeFssDescXml = FssXmlDecl.SubNoticeFss.SubNoticeFssDesc;
using Helper.Static.Serialization;
using ManagedApp.BuiderExt;
using MessageBroker.Messages.Base;
using MessageBroker.Messages.Dto.PackageDesc;
using MessageBroker.Messages.Dto.PackageDesc.Common;
using MessageBroker.Messages.Dto.PackageDesc.DocDesc;
using MessageBroker.Messages.Dto.PackageDesc.Input;
using MessageBroker.Messages.Dto.PackageDesc.Input.Crypto;
using MessageBroker.Messages.Dto.PackageDesc.PackageCommunication;
using MessageBroker.Messages.Dto.TransInfo;
using NUnit.Framework;
using TransactionBuilder.Interfaces.Base;

namespace ModuleSystem.Tests
{
    public class TransactionBuildTests
    {
        /// <summary>
        /// Used both as input and in expected values such as "tax." + Rns, "RNS_" + Rns and the
        /// recipient actor URI.
        /// </summary>
        private const string Rns = "1234567890";
        /// <summary>
        /// The thumbprint that BuildInfo maps to Rns in DataAboutActor; the built signer is
        /// expected to carry it.
        /// </summary>
        private const string Thumb = "AB12";
        private string _root;
        private IFileProvider _fileProvider;
        private DocFlowStore _docFlows;
        private ITransactionBuilder _builder;

        [SetUp]
        public void SetUp()
        {
            _root = Path.Combine(Path.GetTempPath(), "transbuild-" + Guid.NewGuid());
            // A new store per test, so stored transactions never leak between tests.
            _docFlows = new DocFlowStore();
            // The module system's common container and database, then the transaction builder module's own (027).
            var services = ModuleServices.Build(_root).InitTransportAbstr()
                .AddSingleton<IDbOperation>(new DbOperation(_docFlows));
            // The module registers into the same collection, so the builder it resolves uses the
            // IDbOperation backed by _docFlows.
            TransactionBuilder.Service.AppBuilder.Build(services);
            // Resolved from the same container as the builder, so documents saved by Store and
            // read by ReadText live in the builder's storage.
            _fileProvider = services.Resolve<IFileProvider>();
            _builder = services.Resolve<ITransactionBuilder>();
        }

        [TearDown]
        public void TearDown()
        {
            if (Directory.Exists(_root)) Directory.Delete(_root, true);
        }

        [Test]
        public void SubNoticeTransactionWrapsTheFormInSoapAndAddsDescription()
        {
            var form = Encoding.UTF8.GetBytes("<form>подписка</form>");
            // The form is stored with an empty original file name; the output names come from the
            // document type instead.
            var buildInfo = SubNoticeBuildInfo(Store(form, ""));

            var trans = _builder.Build(buildInfo);

            var desc = trans.PackageDesc;
            // Flow type 6 comes from SubNoticeBuildInfo; its regulation form is the two-digit
            // "06".
            Assert.AreEqual(6, desc.DocCircType.TypeInCode);
            Assert.AreEqual("06", desc.DocCircType.GetTypeInCodeLikeRegulation());
            Assert.AreEqual((int)SubNotifyFssTransType.SubNotFssConfSender, desc.TransactionType.TypeInCode);
            Assert.AreEqual("SubNotFssConfSender", desc.TransactionType.Type);
            Assert.AreEqual("ФСС:1.0", desc.FormatVersion);
            Assert.AreEqual("tax." + Rns, desc.Sender.Identifier);
            Assert.AreEqual("tax", desc.Recepient.Identifier);
            // MsgId is expected as exactly 32 uppercase hex digits inside angle brackets, followed
            // by "@FSS".
            StringAssert.IsMatch(@"^<[0-9A-F]{32}@FSS>$", trans.InputContainerInfo.MsgId);

            var docs = desc.PackageDocs.ToList();
            // Exactly two documents, addressed by index, so their order is part of the
            // expectation: the SOAP wrapper first, then the description.
            Assert.AreEqual(2, docs.Count);
            var soapDoc = docs[0];
            Assert.AreEqual(5, soapDoc.DocType.TypeInCode);
            Assert.AreEqual("ПодпискаУведомлениеЭЛН", soapDoc.DocType.Type);
            Assert.AreEqual("ПодпискаУведомлениеЭЛН.xml", soapDoc.OriginalFileName);
            Assert.AreEqual(SignFormat.PKCS7, soapDoc.SignFormat);
            Assert.AreEqual(TypeOfInternalCryptoOperation.CreateEnvelope, soapDoc.InternalCryptoType);
            // Read with the UTF-8 default of ReadText.
            var soapXml = ReadText(soapDoc.OriginalContent);
            StringAssert.Contains("<soapenv:Envelope", soapXml);
            StringAssert.Contains("<v01:putMessageRequest", soapXml);
            // Deserializing checks the structure; Body.Id is "RNS_" + Rns, the same value the
            // signer's Id must match below.
            var envelope = XmlSerializationHelper.XmlDeserialize<PutMessageRequestEnvelopeBody>(soapXml);
            Assert.AreEqual("RNS_" + Rns, envelope.Body.Id);
            Assert.AreEqual(Rns, envelope.Body.PutMessageRequest.RecipientId);
            Assert.AreEqual(2, envelope.Body.PutMessageRequest.InteractionType);
            Assert.AreEqual(7, envelope.Body.PutMessageRequest.MessageType);
            Assert.AreEqual("soap", envelope.Body.PutMessageRequest.SystemInfo.Software);
            // The message element is the base64 of the original form bytes, byte for byte.
            CollectionAssert.AreEqual(form, Convert.FromBase64String(envelope.Body.PutMessageRequest.Message));

            var descDoc = docs[1];
            Assert.AreEqual(7, descDoc.DocType.TypeInCode);
            Assert.AreEqual("Описание", descDoc.DocType.Type);
            // The description is read as windows-1251, unlike the SOAP document.
            var descXml = ReadText(descDoc.OriginalContent, Encoding.GetEncoding("windows-1251"));
            StringAssert.Contains("<НаименованиеФормы>ПодпискаУведомлениеЭЛН</НаименованиеФормы>", descXml);
            var descData = XmlSerializationHelper.XmlDeserialize<SubNoticeFssDescXml>(descXml);
            Assert.AreEqual("SubNotFssConfSender", descData.Type);
            Assert.AreEqual(Rns, descData.Rns);

            // Single() also asserts that exactly one XML signer was set up.
            var signer = trans.InputTransInfo.CryptoInfo.DataForSignSoap.XmlSigners.Single();
            Assert.AreEqual("http://eln.fss.ru/actor/recipient/" + Rns, signer.Actor);
            Assert.AreEqual("RNS_" + Rns, signer.Id);
            Assert.AreEqual(Thumb, signer.Thumb);
        }

        [Test]
        public void RequestsThatNoBuilderServesAreRefused()
        {
            // Each case starts from a valid sub-notice request and changes one thing, so the
            // failure can only come from that change.
            var unknownFlow = SubNoticeBuildInfo(Store(new byte[] { 1 }, "a.xml"));
            unknownFlow.DocflowType = 1;
            // Assert.Throws matches the exact type, so the builder must raise a plain Exception
            // here, not a subclass.
            var ex = Assert.Throws<Exception>(() => _builder.Build(unknownFlow));
            StringAssert.Contains("не найдено ключа", ex.Message);

            var twoForms = SubNoticeBuildInfo(Store(new byte[] { 1 }, "a.xml"));
            // Concatenating the list with itself gives two copies of the one form; the message is
            // expected to mention the count "[2]".
            twoForms.DocsTypeForCreate = twoForms.DocsTypeForCreate.Concat(twoForms.DocsTypeForCreate).ToList();
            ex = Assert.Throws<Exception>(() => _builder.Build(twoForms));
            StringAssert.Contains("[2]", ex.Message);

            var noRns = SubNoticeBuildInfo(Store(new byte[] { 1 }, "a.xml"));
            noRns.InputSupportInfo.Remove("rnsRegNum");
            ex = Assert.Throws<Exception>(() => _builder.Build(noRns));
            StringAssert.Contains("rnsRegNum", ex.Message);

            var otherDepartment = SubNoticeBuildInfo(Store(new byte[] { 1 }, "a.xml"));
            // Only the department changes; the test checks just that an exception is thrown.
            otherDepartment.DepartmentName = DepartmentType.Fns;
            Assert.Throws<Exception>(() => _builder.Build(otherDepartment));
        }

        [Test]
        public void ReadConfirmationAnswersTheStoredNoticeWithSwappedParties()
        {
            // The stored notice as the earlier transaction: sent by "fss" to "tax." + Rns, with
            // two uuids in its extra data.
            var notice = new TransInfo
            {
                PackageDesc = new PackageDesc
                {
                    DocCircType = new TypeOf { TypeInCode = 7, Type = "NotifyFss" },
                    FormatVersion = "ФСС:1.0",
                    Sender = new PackageSender { Identifier = "fss", Type = "оператор" },
                    Recepient = new PackageRecepient { Identifier = "tax." + Rns, Type = "абонент" },
                    SenderType = new PackageSenderType { Identifier = "tax", Type = "оператор" },
                    CommonPackageExtrData = new Dictionary<string, List<string>>
                    {
                        { "uuid", new List<string> { "u-1", "u-2" } }, { "rnsRegNum", new List<string> { Rns } }
                    }
                }
            };
            // Stored as flow type 7 with transaction type 1; the build below asks for transaction
            // type 2 of the same flow.
            _docFlows.Add("flow-7", 7, 1, notice.JsonSerialize(true));
            // One document, ConfirmRead, with no source content, since it is made from the stored
            // notice.
            var buildInfo = BuildInfo(7, 2, new DocsTypeForCreate { DocType = (int)NotifyFssDocType.ConfirmRead });
            buildInfo.DocFlowId = "flow-7";

            var trans = _builder.Build(buildInfo);

            var desc = trans.PackageDesc;
            Assert.AreEqual("ConfRead", desc.TransactionType.Type);
            // Sender and recipient are the stored notice's recipient and sender, swapped.
            Assert.AreEqual("fss", desc.Recepient.Identifier);
            Assert.AreEqual("tax." + Rns, desc.Sender.Identifier);
            var doc = desc.PackageDocs.Single();
            Assert.AreEqual("ПодтверждениеПрочтения", doc.DocType.Type);
            Assert.AreEqual(TypeOfInternalCryptoOperation.CreateEnvelope, doc.InternalCryptoType);
            var envelope = XmlSerializationHelper.XmlDeserialize<PutMessageRequestEnvelopeBody>(ReadText(doc.OriginalContent));
            Assert.AreEqual("RNS_" + Rns, envelope.Body.Id);
            Assert.AreEqual(TypeOfMessageRequest.ProofOfReading, envelope.Body.PutMessageRequest.MessageType);
            // The message is the base64 of a ReadRequest XML listing the stored uuids in their
            // stored order.
            var read = new MemoryStream(Convert.FromBase64String(envelope.Body.PutMessageRequest.Message)).XmlDeserialize<ReadRequestDto>();
            CollectionAssert.AreEqual(new[] { "u-1", "u-2" }, read.Uuids);

            // Same request, but no stored row matches, so GetByParam throws EntryNotFoundException
            // and the build must fail naming transaction type 1.
            buildInfo.DocFlowId = "flow-unknown";
            var ex = Assert.Throws<Exception>(() => _builder.Build(buildInfo));
            StringAssert.Contains("Не найдена предыдущая транзакция (1)", ex.Message);
        }

        [Test]
        public void SignedMessageRequestReusesTheStoredEnvelopeAndItsBodyId()
        {
            // The stored request is encoded as windows-1251; its Body carries wsu:Id "REQ_1",
            // which the signer must reuse.
            var request = Store(Encoding.GetEncoding("windows-1251").GetBytes(
                "<soapenv:Envelope xmlns:soapenv=\"http://schemas.xmlsoap.org/soap/envelope/\" " +
                "xmlns:wsu=\"http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd\">" +
                "<soapenv:Body wsu:Id=\"REQ_1\"><getMessages/></soapenv:Body></soapenv:Envelope>"), "req.xml");
            var previous = new TransInfo
            {
                PackageDesc = new PackageDesc
                {
                    DocCircType = new TypeOf { TypeInCode = 8 },
                    Sender = new PackageSender { Identifier = "tax." + Rns },
                    Recepient = new PackageRecepient { Identifier = "tax" },
                    PackageDocs = new List<IDoc> { new Doc { OriginalContent = request, DocSourceContent = request } },
                    CommonPackageExtrData = new Dictionary<string, List<string>> { { "rnsRegNum", new List<string> { Rns } } }
                }
            };
            // Stored as flow type 8 with transaction type 1, the row that transaction type 2 looks
            // up.
            _docFlows.Add("flow-8", 8, 1, previous.JsonSerialize(true));
            var buildInfo = BuildInfo(8, 2);
            buildInfo.DocFlowId = "flow-8";

            var trans = _builder.Build(buildInfo);

            Assert.AreEqual(2, trans.PackageDesc.TransactionType.TypeInCode);
            var doc = trans.PackageDesc.PackageDocs.Single();
            // The same InternalDocId means the output document refers to the stored envelope
            // rather than a new copy.
            Assert.AreEqual(request.InternalDocId, doc.OriginalContent.InternalDocId);
            Assert.IsNull(doc.DocSourceContent);
            Assert.AreEqual(SignFormat.Cades, doc.SignFormat);
            // The signer's Id is taken from the envelope's Body wsu:Id rather than built from the
            // RNS.
            Assert.AreEqual("REQ_1", trans.InputTransInfo.CryptoInfo.DataForSignSoap.XmlSigners.Single().Id);
        }

        /// <summary>
        /// Flow type 6, transaction type 1, with one SubNotifyElnDoc whose source is the stored
        /// form.
        /// </summary>
        private TransBuildInfo SubNoticeBuildInfo(Content form) =>
            BuildInfo(6, 1, new DocsTypeForCreate { DocType = (int)SubNotifyFssDocType.SubNotifyElnDoc, SourceContentInfo = form });

        /// <summary>
        /// Each call gets a new Guid flow id, so builds do not share a flow unless a test
        /// overwrites DocFlowId; InputSupportInfo is a new dictionary each time, so removing a key
        /// affects only that request.
        /// </summary>
        private static TransBuildInfo BuildInfo(int docFlowType, int transType, params DocsTypeForCreate[] docs) => new TransBuildInfo
        {
            DepartmentName = DepartmentType.Fss,
            DocFlowId = Guid.NewGuid().ToString(),
            DocflowType = docFlowType,
            TransTypeForCreate = transType,
            DocsTypeForCreate = docs.ToList(),
            InputSupportInfo = new Dictionary<string, List<string>> { { "rnsRegNum", new List<string> { Rns } } },
            InputTransInfo = new InputTransInfo
            {
                CryptoInfo = new CryptoData { DataAboutActor = new Dictionary<string, string> { { Rns, Thumb } } }
            }
        };

        private Content Store(byte[] data, string name)
        {
            // A new Guid id per call keeps stored documents apart; the returned Content is the
            // reference handed to the builder.
            var content = new Content { InternalDocId = Guid.NewGuid(), FileExtention = ".xml", OriginalFileName = name };
            _fileProvider.SaveDocToStorage(content, new MemoryStream(data));
            return content;
        }

        private string ReadText(IContent content, Encoding encoding = null)
        {
            // Without an encoding argument, the text is decoded as UTF-8.
            using (var stream = _fileProvider.GetDocStream(content))
            using (var reader = new StreamReader(stream, encoding ?? Encoding.UTF8))
                return reader.ReadToEnd();
        }

        /// <summary>
        /// Stands in for the module system's database: only the stored transactions of a flow.
        /// </summary>
        private class DocFlowStore : IDocFlowStorageOperator
        {
            /// <summary>
            /// Rows are kept in insertion order; lookups return the first match.
            /// </summary>
            private readonly List<IDocFlowTrans> _rows = new List<IDocFlowTrans>();

            public void Add(string docFlowId, int docFlowType, int transType, string metaInfo) =>
                _rows.Add(new DocFlowTrans { DocFlowId = docFlowId, DocFlowType = docFlowType, TransType = transType, MetaInfo = metaInfo });

            /// <summary>
            /// Matches on all three keys at once; with no match it throws EntryNotFoundException
            /// carrying the flow id, as the database operator would.
            /// </summary>
            public IDocFlowTrans GetByParam(string docFlowId, int docFlowType, int transType) =>
                _rows.FirstOrDefault(r => r.DocFlowId == docFlowId && r.DocFlowType == docFlowType && r.TransType == transType)
                ?? throw new EntryNotFoundException(docFlowId);

            /// <summary>
            /// Every other member throws NotSupportedException, so any call the builder makes
            /// beyond the three-key lookup fails the test at once.
            /// </summary>
            public void TryFindAndOperateWith(string msgId, Action<IDocFlowTrans> dftDataAction) => throw new NotSupportedException();
            public void AddNew(IDocFlowTrans newInfo) => throw new NotSupportedException();
            public IList<IDocFlowTrans> GetByParam(string docFlowId, int transTypeExpect) => throw new NotSupportedException();
            public IList<IDocFlowTrans> GetByParam(string docFlowId) => throw new NotSupportedException();
            public void UpdateTransStatus(int cid, int newstatusInCode) => throw new NotSupportedException();
            public void UpdateTransStatus(string docFlowId, int docFlowType, int transType, int newstatusInCode) => throw new NotSupportedException();
        }

        private class DocFlowTrans : IDocFlowTrans
        {
            public string DocFlowId { get; set; }
            public string DepType { get; set; }
            public string MsgId { get; set; }
            public int DocFlowType { get; set; }
            public int TransType { get; set; }
            public string MetaInfo { get; set; }
            public int TransStatus { get; set; }
            public int Cid { get; set; }
        }

        private class DbOperation : IDbOperation
        {
            /// <summary>
            /// Only the flow operator is backed; the content and FSS storage operators return null.
            /// </summary>
            public DbOperation(IDocFlowStorageOperator docFlows) => GetDocFlowTranOperator = docFlows;

            public IDocFlowStorageOperator GetDocFlowTranOperator { get; }
            public IContentStorageOperator GetContentStorageOperator => null;
            public IFssStorageOperator GetFssStorageOperator => null;
        }
    }
}
