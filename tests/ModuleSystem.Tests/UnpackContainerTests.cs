/*
 * Feeds hand-made incoming containers to the unpack module and checks the transaction it fills in.
 * Each container pairs a windows-1251 package description, built by Description and Document, with
 * named files saved through the file provider. Zip wraps one file into an archive for documents
 * marked compressed. Unpack puts the saved container and a department into a new TransInfo, calls
 * UnpackContainer, which fills PackageDesc in place, and returns it. SetUp builds a fresh
 * temporary root and container with the reglament registrations and the unpack module before every
 * test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Common.Interfaces.Enums;
using CommonModule.Interfaces.PackageDesc.DocDesc;
using CommonModule.Reglament.CalcDesc;
using CommonModule.Reglament.Department.Fss.Edo.NotifyFss;
using DepInj.Interfaces;
using FileProvider.Interfaces;
using ManagedApp.BuiderExt;
using MessageBroker.Messages;
using MessageBroker.Messages.Base;
using MessageBroker.Messages.Dto.PackageDesc.DocDesc;
using NUnit.Framework;
using UnpackContainer.Interfaces.Base;

namespace ModuleSystem.Tests
{
    public class UnpackContainerTests
    {
        private const string Rns = "1234567890";
        /// <summary>
        /// Taken straight from CodePagesEncodingProvider.Instance, so it works without registering
        /// the provider globally.
        /// </summary>
        private static readonly Encoding Win1251 = CodePagesEncodingProvider.Instance.GetEncoding(1251);
        private string _root;
        private IFileProvider _fileProvider;
        private IUnpacker _unpacker;

        [SetUp]
        public void SetUp()
        {
            _root = Path.Combine(Path.GetTempPath(), "unpack-" + Guid.NewGuid());
            // The managed app's common container and reglament registrations, then the unpack module's own (052).
            var services = ModuleServices.Build(_root).InitTransportAbstr();
            // The reglament registrations go into the container first, then the unpack module adds
            // its own.
            RegAllAboutRegInfo.RegAllInfo(services);
            UnpackContainer.Service.AppBuilder.Build(services);
            _fileProvider = services.Resolve<IFileProvider>();
            _unpacker = services.Resolve<IUnpacker>();
        }

        [TearDown]
        public void TearDown()
        {
            if (Directory.Exists(_root)) Directory.Delete(_root, true);
        }

        [Test]
        public void FssNoticeIsUnpackedIntoItsTransaction()
        {
            // Arbitrary attachment bytes, expected back unchanged as the visualize content.
            var pdf = new byte[] { 0x25, 0x50, 0x44, 0x46, 1, 2, 3 };
            // The expected visualize name "B-77.pdf" is built from batchNum plus ext.
            var notice = "<notice><batchNum>B-77</batchNum><attachment><content>" + Convert.ToBase64String(pdf) +
                         "</content><ext>pdf</ext></attachment></notice>";
            // needConfirm true here is expected to show up as NeedConfirm "1"; the uuid and
            // recipientId are also expected in the extra data.
            var soap = SedoEnvelope("u-1", Rns, true, Encoding.UTF8.GetBytes(notice));
            // The document file is a zip holding message.xml with the SOAP text; d1.sig is its
            // signature, expected back as the single sign document.
            var trans = Unpack(Container(
                Description("NotifyFss", "07", "Notify", "01",
                    Document("ИзвещениеФСС", "01", "d1.bin", true, "d1.sig")),
                ("d1.bin", Zip("message.xml", Encoding.UTF8.GetBytes(soap))), ("d1.sig", new byte[] { 9, 9 })));

            var desc = trans.PackageDesc;
            Assert.AreEqual(7, desc.DocCircType.TypeInCode);
            Assert.AreEqual("NotifyFss", desc.DocCircType.Type);
            Assert.AreEqual((int)NotifyFssTransType.Notify, desc.TransactionType.TypeInCode);
            Assert.AreEqual("flow-1", desc.DocFlowId);
            Assert.AreEqual("fss", desc.Sender.Identifier);
            Assert.AreEqual("tax." + Rns, desc.Recepient.Identifier);
            // A notice is expected to leave the transaction in WAITING.
            Assert.AreEqual(TransactionState.WAITING, desc.TransStatus);

            var doc = desc.PackageDocs.Single();
            // The name comes from the document type plus ".xml", not from the zip entry name.
            Assert.AreEqual("ИзвещениеФСС.xml", doc.OriginalFileName);
            Assert.AreEqual(ZipContentType.ZipNoNested, doc.CompresFormat);
            // Three layers: UnpactedSourceContent holds the unzipped SOAP, OriginalContent the
            // notice decoded from the message, and VisualizeContent the attachment.
            Assert.AreEqual(soap, Encoding.UTF8.GetString(_fileProvider.ReadBytes(doc.UnpactedSourceContent)));
            Assert.AreEqual(notice, Encoding.UTF8.GetString(_fileProvider.ReadBytes(doc.OriginalContent)));
            Assert.AreEqual("B-77.pdf", doc.VisualizeContent.OriginalFileName);
            CollectionAssert.AreEqual(pdf, _fileProvider.ReadBytes(doc.VisualizeContent));
            CollectionAssert.AreEqual(new byte[] { 9, 9 }, _fileProvider.ReadBytes(doc.SignDocs.Single()));
            CollectionAssert.AreEqual(new[] { "u-1" }, desc.CommonPackageExtrData["uuid"]);
            CollectionAssert.AreEqual(new[] { Rns }, desc.CommonPackageExtrData["rnsRegNum"]);
            Assert.AreEqual("1", desc.CommonPackageExtrData[Common.ExtraKeys.NeedConfirm].First());
        }

        [Test]
        public void MalformedContainersAreRefused()
        {
            // A null description produces a container without the description file.
            var noDescription = Container(null, ("d1.bin", Zip("a.xml", new byte[] { 1 })));
            // Expects exactly a FileNotFoundException whose message names packageDescription.xml.
            var ex = Assert.Throws<FileNotFoundException>(() => Unpack(noDescription));
            StringAssert.Contains("packageDescription.xml", ex.Message);

            var unknownFlow = Container(Description("X", "05", "X", "01", Document("X", "01", "d1.bin", true)),
                ("d1.bin", Zip("a.xml", new byte[] { 1 })));
            // Assert.Throws matches the exact type, so a plain Exception is expected.
            StringAssert.Contains("не найдено ключа", Assert.Throws<Exception>(() => Unpack(unknownFlow)).Message);

            // The base64 of an empty array is an empty string, so the envelope's message is empty
            // and the error is expected to mention Result.Message.
            var emptyEnvelope = Container(Description("NotifyFss", "07", "Notify", "01", Document("ИзвещениеФСС", "01", "d1.bin", true)),
                ("d1.bin", Zip("m.xml", Encoding.UTF8.GetBytes(SedoEnvelope("u-1", Rns, false, new byte[0])))));
            StringAssert.Contains("Result.Message", Assert.Throws<Exception>(() => Unpack(emptyEnvelope)).Message);

            // The container describes an Fss flow but is unpacked as Fns; only that it throws is
            // checked.
            var fssContainer = Container(Description("NotifyFss", "07", "Notify", "01", Document("ИзвещениеФСС", "01", "d1.bin", false)),
                ("d1.bin", new byte[] { 1 }));
            Assert.Throws<Exception>(() => Unpack(fssContainer, DepartmentType.Fns));
        }

        [Test]
        public void NoticeOfAReadKindNeedsNoConfirmation()
        {
            // An uncompressed single-byte document of the read-notice kind, code "03"; NeedConfirm
            // is expected to be "0".
            var trans = Unpack(Container(
                Description("NotifyFss", "07", "Notify", "01", Document("ИзвещениеОПрочтении", "03", "d1.bin", false)),
                ("d1.bin", new byte[] { 1 })));

            CollectionAssert.AreEqual(new[] { "0" }, trans.PackageDesc.CommonPackageExtrData[Common.ExtraKeys.NeedConfirm]);
        }

        [Test]
        public void RequestResultStatusDecidesTheTransactionState()
        {
            // A status of ERROR is expected to set the Failed state; the response itself becomes
            // the visualize content.
            var result = "<ns:insuredPersonResponse xmlns:ns=\"urn:fss\"><ns:status>ERROR</ns:status></ns:insuredPersonResponse>";
            var trans = Unpack(Container(
                Description("SubNotice", "06", "RequestResultSubNotFss", "04", Document("РезультатРегистрацииСведений", "17", "d1.bin", true)),
                ("d1.bin", Zip("r.xml", Encoding.UTF8.GetBytes(result)))));

            Assert.AreEqual(TransactionState.Failed, trans.PackageDesc.TransStatus);
            Assert.AreEqual(result, Encoding.UTF8.GetString(_fileProvider.ReadBytes(trans.PackageDesc.PackageDocs.Single().VisualizeContent)));
        }

        [Test]
        public void OperatorConfirmationCarriesExactlyOneDocument()
        {
            // Two confirmation documents where exactly one is expected, so unpacking must fail.
            var twoDocs = Container(Description("SubNotice", "06", "SubNotFssConfOperator", "02",
                    Document("ПодтверждениеОператора", "08", "d1.bin", true) + Document("ПодтверждениеОператора", "08", "d2.bin", true)),
                ("d1.bin", Zip("a.xml", new byte[] { 1 })), ("d2.bin", Zip("b.xml", new byte[] { 2 })));

            StringAssert.Contains("ожидался один документ", Assert.Throws<Exception>(() => Unpack(twoDocs)).Message);
        }

        [Test]
        public void MessageRequestTakesRnsFromTheRecipient()
        {
            // No SOAP envelope is involved; the RNS is expected to come from the recipient "tax."
            // + Rns.
            var trans = Unpack(Container(
                Description("RequestMessageFss", "08", "RequestMessageFsTransType", "01", Document("ЗапросСообщенияФСС", "01", "d1.bin", true)),
                ("d1.bin", Zip("q.xml", new byte[] { 7 }))));

            CollectionAssert.AreEqual(new[] { Rns }, trans.PackageDesc.CommonPackageExtrData["rnsRegNum"]);
            var doc = trans.PackageDesc.PackageDocs.Single();
            CollectionAssert.AreEqual(new byte[] { 7 }, _fileProvider.ReadBytes(doc.OriginalContent));
        }

        [Test]
        public void FssErrorDescriptionIsLiftedToThePackage()
        {
            // A windows-1251 error document; its description text is expected under "errorDesc".
            var error = Win1251.GetBytes("<?xml version=\"1.0\" encoding=\"windows-1251\"?><ошибка><описание>Неверная подпись</описание></ошибка>");
            var trans = Unpack(Container(
                Description("FSSErr", "02", "FormF", "01",
                    Document("описаниеОшибки", "01", "d1.bin", true) + Document("описаниеОшибочногоПакета", "02", "d2.bin", true)),
                ("d1.bin", Zip("e.xml", error)), ("d2.bin", Zip("p.xml", new byte[] { 1 }))));

            CollectionAssert.AreEqual(new[] { "Неверная подпись" }, trans.PackageDesc.CommonPackageExtrData["errorDesc"]);
            // The visualize name of the last document comes from its type plus ".xml".
            Assert.AreEqual("описаниеОшибочногоПакета.xml", trans.PackageDesc.PackageDocs.Last().VisualizeContent.OriginalFileName);
        }

        private TransInfo Unpack(Content container, DepartmentType department = DepartmentType.Fss)
        {
            // The department is set only here, which lets the Fns case reuse the same container
            // helper.
            var trans = new TransInfo
            {
                InputContainerInfo = new InputContainerInfo
                {
                    DepartamentName = department, NameOfContainer = "in.zip", ContainerSavedInfo = container
                }
            };
            // UnpackContainer returns nothing that is used; the results are read from trans.
            _unpacker.UnpackContainer(trans);
            return trans;
        }

        /// <summary>
        /// The flow id is fixed as "flow-1"; sender and sender system are "fss", the recipient is
        /// "tax." + Rns, and the document elements are appended as raw text.
        /// </summary>
        private static string Description(string flow, string flowCode, string trans, string transCode, string documents) =>
            "<?xml version=\"1.0\" encoding=\"windows-1251\"?>" +
            $"<пакет версияФормата=\"ФСС:1.0\" типДокументооборота=\"{flow}\" кодТипаДокументооборота=\"{flowCode}\" " +
            $"типТранзакции=\"{trans}\" кодТипаТранзакции=\"{transCode}\" идентификаторДокументооборота=\"flow-1\">" +
            "<отправитель типСубъекта=\"оператор\" идентификаторСубъекта=\"fss\"/>" +
            "<системаОтправителя типСубъекта=\"оператор\" идентификаторСубъекта=\"fss\"/>" +
            $"<получатель типСубъекта=\"абонент\" идентификаторСубъекта=\"tax.{Rns}\"/>" + documents + "</пакет>";

        /// <summary>
        /// The document identifier and its content file name are both the file name, so the file
        /// saved under that name is the document's content; the signature element is added only
        /// when a name is given.
        /// </summary>
        private static string Document(string type, string code, string file, bool compressed, string signature = null) =>
            $"<документ идентификаторДокумента=\"{file}\" типДокумента=\"{type}\" кодТипаДокумента=\"{code}\" " +
            $"типСодержимого=\"xml\" сжат=\"{(compressed ? "true" : "false")}\" зашифрован=\"false\">" +
            $"<содержимое имяФайла=\"{file}\"/>" +
            (signature == null ? "" : $"<подпись имяФайла=\"{signature}\" роль=\"страховщик\"/>") + "</документ>";

        /// <summary>
        /// messageType is fixed at 3; the message element is the base64 of the given bytes.
        /// </summary>
        private static string SedoEnvelope(string uuid, string recipient, bool needConfirm, byte[] message) =>
            "<soapenv:Envelope xmlns:soapenv=\"http://schemas.xmlsoap.org/soap/envelope/\" " +
            "xmlns:v01=\"http://www.fss.ru/integration/types/sedo/v01\"><soapenv:Body><v01:getMessageResponse><v01:result>" +
            $"<v01:uuid>{uuid}</v01:uuid><v01:messageType>3</v01:messageType><v01:recipientId>{recipient}</v01:recipientId>" +
            $"<v01:needConfirm>{(needConfirm ? "true" : "false")}</v01:needConfirm>" +
            $"<v01:message>{Convert.ToBase64String(message)}</v01:message>" +
            "</v01:result></v01:getMessageResponse></soapenv:Body></soapenv:Envelope>";

        /// <summary>
        /// A single-entry archive of name and data.
        /// </summary>
        private static byte[] Zip(string name, byte[] data) => ModuleServices.Zip((name, data));

        /// <summary>
        /// The description and files are saved through the test's file provider, and the returned
        /// Content is what Unpack hands over.
        /// </summary>
        private Content Container(string description, params (string Name, byte[] Data)[] files) =>
            _fileProvider.SaveContainer(description, files);
    }
}
