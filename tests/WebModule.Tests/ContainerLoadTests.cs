/*
 * Tests how transport containers are loaded for FSS, PFR and RPN. Each test builds a zip with
 * ContainerBuilder. The zip holds a packageDescription.xml whose root carries the doc flow,
 * transaction and version attributes plus a sender, and one документ element for each file, naming
 * its content and signature files. The loader, package loader, content manager and
 * required-documents manager are resolved from a scope over a container built for each test. The
 * failure cases expect exceptions whose message names the attribute or document type at fault.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;
using IxdeTro;
using IxdeTro.Interface.Base;
using Microsoft.Extensions.DependencyInjection;
using NUnit.Framework;
using TempFldOperator.Di;
using TempFldOperator.Interfaces.Settings.Impl;
using ZalneTro;
using ZalneTro.Abstractions.Container;
using ZalneTro.Abstractions.Enums;
using ZalneTro.Abstractions.Factories.Container;
using ZalneTro.Abstractions.Managers;
using Departments = ZalneTro.Departments;

namespace WebModule.Tests
{
    public class ContainerLoadTests
    {
        private string _root;
        private ServiceProvider _provider;
        private IServiceScope _scope;

        [SetUp]
        public void SetUp()
        {
            _root = Path.Combine(Path.GetTempPath(), "zalnetro-" + Guid.NewGuid());
            _provider = Services.Build(s => s
                .AddContainerProcessors()
                .AddSingleton<IIxdeTro>(IxdeTroFactory.Create(null, null, null))
                .AddTempFldOperator(new TempFldSettings { TempFolderPath = _root }));
            _scope = _provider.CreateScope();
        }

        [TearDown]
        public void TearDown()
        {
            _scope.Dispose();
            _provider.Dispose();
            if (Directory.Exists(_root)) Directory.Delete(_root, true);
        }

        private T Get<T>() => _scope.ServiceProvider.GetRequiredService<T>();

        /// <summary>
        /// A description with a detached signature and a role, plus a report with a PKCS7
        /// signature. These are the two documents the required-documents check accepts.
        /// </summary>
        private static ContainerBuilder FssReport() =>
            new ContainerBuilder("пакет", "ФСС:1.0", "отчетФСС", "отчет")
                .Doc("описание", "desc.bin", "<описание/>", signature: "desc.sig")
                .Doc("отчет", "report.bin", "<отчет/>", pkcs7: "report.p7");

        [Test]
        public async Task FssContainerIsLoadedWithPackageDocumentsAndSignatures()
        {
            var container = await Get<IContainerLoader>().LoadContainer("fss.zip", FssReport().Build(), LoadContainerDirection.Out);

            // AreSame compares by reference, so the loader must hand back the shared department,
            // doc flow and transaction instances, not equal copies.
            Assert.AreSame(Departments.DepartmentType.Fss, container.Department);
            Assert.AreEqual("fss.zip", container.ContainerName);
            Assert.AreSame(Departments.FSS.DocFlow.DocFlowType.Report, container.Package.DocFlowType);
            Assert.AreSame(Departments.FSS.DocFlow.Report.TransactionType.Report, container.Package.TransactionType);
            Assert.AreEqual("123", container.Package.Sender.Id);
            CollectionAssert.AreEqual(
                new[] { Departments.FSS.DocFlow.Report.DocumentType.Description, Departments.FSS.DocFlow.Report.DocumentType.Report },
                container.Documents.Select(d => d.DocumentType));
            // Index 1 is the report, because documents are expected in the order the description
            // lists them.
            Assert.AreEqual("<отчет/>", Read(container.Documents[1].Content));

            var descSign = container.Documents[0].DigitalSignatures.Single();
            // The signature content is the "sig:" + file name bytes that Signature wrote. The role
            // comes from the роль attribute, and a подпись element counts as not PKCS7.
            Assert.AreEqual(("desc.sig", "страхователь", false, "sig:desc.sig"),
                (descSign.FileName, descSign.SignerRole, descSign.IsPkcs7Sign, Read(descSign.Content)));
            var reportSign = container.Documents[1].DigitalSignatures.Single();
            Assert.AreEqual(("report.p7", true, "sig:report.p7"), (reportSign.FileName, reportSign.IsPkcs7Sign, Read(reportSign.Content)));

            Assert.IsTrue(Get<ICheckRequiredDocsManager>().CheckRequiredDocs(container.Package, container.Documents));
        }

        [Test]
        public async Task PfrIncomingContainerIsLoadedAndItsGzippedDocumentUnpacked()
        {
            // The version "ПФР:2.0" selects PFR. Crypto adds an СКЗИ element, and compress: true
            // gzips the content and sets сжат to true.
            var stream = new ContainerBuilder("пакет", "ПФР:2.0", "ОтчетЕФС", "УведомлениеОДоставке")
                .Crypto("ГОСТ")
                .Doc("УведомлениеОДоставке", "notice.gz", "<уведомление/>", compress: true)
                .Build();

            var container = await Get<IContainerLoader>().LoadContainer("pfr.zip", stream, LoadContainerDirection.In);

            Assert.AreSame(Departments.DepartmentType.Pfr, container.Department);
            Assert.AreSame(Departments.PFR.DocFlow.ReportEfs.TransactionType.DeliveryNotification, container.Package.TransactionType);
            Assert.AreEqual("ГОСТ", container.Package.CryptoProvider.CryptoProviderName);
            var doc = container.Documents.Single();
            Assert.AreSame(Departments.PFR.DocFlow.ReportEfs.DocumentType.DeliveryNotification, doc.DocumentType);
            // After an In load, the document is no longer marked compressed and its content reads
            // as plain XML, so the loader is expected to have unzipped it.
            Assert.IsFalse(doc.IsDocCompress);
            Assert.AreEqual("<уведомление/>", Read(doc.Content));
        }

        /// <summary>
        /// An RPN report's description travels zipped; it is unpacked from a stream that the reader may not write to.
        /// </summary>
        [Test]
        public async Task ZippedRpnDescriptionIsUnpackedFromAReadOnlyStream()
        {
            var zip = new MemoryStream();
            // A zip archive with one entry, unlike the gzip of the PFR case. leaveOpen keeps the
            // stream usable after the archive is disposed and has written its directory.
            using (var archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
            using (var entry = archive.CreateEntry("desc.xml").Open())
                entry.Write(Encoding.UTF8.GetBytes("<описание/>"));
            var document = Get<IDocumentFactory>().CreateWithContent(Departments.RPN.DocFlow.Report.DocumentType.Description);
            document.IsDocCompress = true;
            // The false argument makes this MemoryStream read-only, so unpacking must not write
            // back into the document's stream.
            document.Content = new MemoryStream(zip.ToArray(), false);

            Assert.AreEqual("<описание/>", Read(await Get<IDocumentContentManager>().UnpackDocument(document)));
        }

        [Test]
        public async Task RpnDescriptionUnderTransInfIsReadInTheOldFormat()
        {
            var loader = Get<IPackageLoader>();

            // The ТрансИнф root with transaction отчетностьНП is expected to map to the old RPN
            // doc flow, and the пакет root to the current one.
            var old = await loader.LoadPackageAsync("old.zip",
                new ContainerBuilder("ТрансИнф", "РПН:1.0", "отчетностьРПН", "отчетностьНП").Build());
            var current = await loader.LoadPackageAsync("new.zip",
                new ContainerBuilder("пакет", "РПН:1.0", "отчетностьРПН", "отчетностьРПН").Build());

            Assert.AreSame(Departments.RPN.DocFlow.DocFlowType.ReportOld, old.DocFlowType);
            Assert.AreSame(Departments.RPN.DocFlow.ReportOld.TransactionType.ReportNP, old.TransactionType);
            Assert.AreSame(Departments.RPN.DocFlow.DocFlowType.Report, current.DocFlowType);
            Assert.AreSame(Departments.RPN.DocFlow.Report.TransactionType.ReportRPN, current.TransactionType);
        }

        [Test]
        public async Task ContainerWithoutRequiredDescriptionIsRefused()
        {
            // Only the report is present, so loading succeeds but the required-documents check is
            // expected to fail for the missing description.
            var stream = new ContainerBuilder("пакет", "ФСС:1.0", "отчетФСС", "отчет")
                .Doc("отчет", "report.bin", "<отчет/>")
                .Build();

            var container = await Get<IContainerLoader>().LoadContainer("fss.zip", stream, LoadContainerDirection.Out);

            Assert.IsFalse(Get<ICheckRequiredDocsManager>().CheckRequiredDocs(container.Package, container.Documents));
        }

        [Test]
        public void DescriptionWithoutFormatVersionIsRejected()
        {
            // A null version leaves the версияФормата attribute out entirely.
            // LoadContainerOriginal is then expected to throw with that attribute's name in the
            // message.
            var stream = new ContainerBuilder("пакет", null, "отчетФСС", "отчет").Build();

            var e = Assert.ThrowsAsync<Exception>(() => Get<IContainerLoader>().LoadContainerOriginal("bad.zip", stream));
            StringAssert.Contains("версияФормата", e.Message);
        }

        [Test]
        public void DocumentTypeUnknownToTheDocFlowIsRejected()
        {
            // The type письмо with code 99 is expected to be unknown to the FSS report doc flow,
            // and the exception to name it.
            var stream = new ContainerBuilder("пакет", "ФСС:1.0", "отчетФСС", "отчет")
                .Doc("письмо", "letter.bin", "x", code: "99")
                .Build();

            var e = Assert.ThrowsAsync<ZalneTro.Abstractions.Exceptions.ContainerException>(
                () => Get<IContainerLoader>().LoadContainerOriginal("bad.zip", stream));
            StringAssert.Contains("письмо", e.Message);
        }

        private static string Read(Stream stream)
        {
            // The stream is rewound first, so it must be seekable. The reader is not disposed,
            // which leaves the stream open for later reads.
            stream.Position = 0;
            return new StreamReader(stream, Encoding.UTF8).ReadToEnd();
        }

        /// <summary>
        /// A transport container as the department formats lay it out: packageDescription.xml naming each
        /// document's content and signature files, and those files beside it in one zip.
        /// </summary>
        internal sealed class ContainerBuilder
        {
            /// <summary>
            /// The root element grows as Crypto and Doc add children and attributes to it.
            /// </summary>
            private readonly XElement _package;
            /// <summary>
            /// Content and signature bytes keyed by zip entry name. Reusing a name overwrites the
            /// earlier bytes.
            /// </summary>
            private readonly Dictionary<string, byte[]> _files = new Dictionary<string, byte[]>();

            public ContainerBuilder(string root, string version, string docFlow, string transaction)
            {
                // Each container gets a fresh doc flow identifier and the same sender, type
                // страхователь with id 123, which the tests check for.
                _package = new XElement(root,
                    new XAttribute("типДокументооборота", docFlow),
                    new XAttribute("типТранзакции", transaction),
                    new XAttribute("идентификаторДокументооборота", Guid.NewGuid()),
                    new XElement("отправитель", new XAttribute("типСубъекта", "страхователь"), new XAttribute("идентификаторСубъекта", "123")));
                if (version != null) _package.Add(new XAttribute("версияФормата", version));
            }

            public ContainerBuilder Crypto(string type)
            {
                _package.Add(new XElement("СКЗИ", new XAttribute("типСКЗИ", type)));
                return this;
            }

            /// <summary>
            /// For example, Doc("отчет", "report.bin", "&lt;отчет/&gt;", pkcs7: "report.p7") stores
            /// two files, report.bin with the UTF-8 text and report.p7 with "sig:report.p7", and
            /// adds one документ element that names both.
            /// </summary>
            public ContainerBuilder Doc(string type, string file, string text, bool compress = false, string signature = null, string pkcs7 = null, string code = null, string id = null)
            {
                var content = Encoding.UTF8.GetBytes(text);
                if (compress)
                {
                    var gz = new MemoryStream();
                    // leaveOpen keeps gz readable after the GZipStream is disposed, and the
                    // dispose flushes the compressed tail before ToArray.
                    using (var zip = new GZipStream(gz, CompressionMode.Compress, true)) zip.Write(content);
                    content = gz.ToArray();
                }

                _files[file] = content;
                // The document id is a fresh GUID unless one is given, and зашифрован is set to
                // "false" on every document this builder writes.
                var doc = new XElement("документ",
                    new XAttribute("идентификаторДокумента", id ?? Guid.NewGuid().ToString()),
                    new XAttribute("типДокумента", type),
                    new XAttribute("сжат", compress ? "true" : "false"),
                    new XAttribute("зашифрован", "false"),
                    new XElement("содержимое", new XAttribute("имяФайла", file)));
                if (code != null) doc.Add(new XAttribute("кодТипаДокумента", code));
                if (signature != null) doc.Add(Signature("подпись", signature, new XAttribute("роль", "страхователь")));
                if (pkcs7 != null) doc.Add(Signature("PKCS7", pkcs7));
                _package.Add(doc);
                return this;
            }

            /// <summary>
            /// Records the signature file's bytes as "sig:" + file name and returns the element
            /// that names it, with any extra attributes appended.
            /// </summary>
            private XElement Signature(string element, string file, params object[] more)
            {
                _files[file] = Encoding.UTF8.GetBytes("sig:" + file);
                return new XElement(element, new XAttribute("имяФайла", file), more);
            }

            public Stream Build()
            {
                var result = new MemoryStream();
                // The archive is disposed before the rewind so that its central directory is
                // written. leaveOpen keeps result open afterwards.
                using (var zip = new ZipArchive(result, ZipArchiveMode.Create, true))
                {
                    // The package description is written first, then each file in the dictionary's
                    // enumeration order.
                    Write(zip, "packageDescription.xml", Encoding.UTF8.GetBytes(new XDocument(_package).ToString()));
                    foreach (var file in _files) Write(zip, file.Key, file.Value);
                }

                result.Position = 0;
                return result;
            }

            private static void Write(ZipArchive zip, string name, byte[] data)
            {
                using var entry = zip.CreateEntry(name).Open();
                entry.Write(data);
            }
        }
    }
}
