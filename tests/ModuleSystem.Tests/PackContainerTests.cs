/*
 * Tests the step that turns a built FSS sub-notice transaction into a zip container. SetUp builds
 * one service collection rooted in a fresh temp directory. It registers the sub-notice transaction
 * builder pieces, lets the pack container module add its own registrations, and resolves the file
 * provider, builder and packer that every test shares. Each test builds a transaction with
 * BuildSubNotice, whose input bytes are saved through Store, then calls CreateTransResult. It
 * opens the result with ReadZip to check entry names, the windows-1251 package description and the
 * packed bytes. TearDown deletes the temp root.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Common.Interfaces.Enums;
using CommonModule.Interfaces.MsgInterfaces;
using CommonModule.Interfaces.PackageDesc.DocDesc;
using CommonModule.Reglament.Department.Fss;
using CommonModule.Reglament.Department.Fss.Edo.SubNotify;
using FileProvider.Interfaces;
using FssXmlDecl;
using Helper.Static.Serialization;
using ManagedApp.BuiderExt;
using MessageBroker.Messages.Dto.PackageDesc.DocDesc;
using MessageBroker.Messages.Dto.PackageDesc.Input;
using MessageBroker.Messages.Dto.PackageDesc.Input.Crypto;
using MessageBroker.Messages.Dto.TransInfo;
using NUnit.Framework;
using PackContainer.Interfaces;
using TransactionBuilder.Dep.Fss;
using TransactionBuilder.Dep.Fss.SubNoticeFss;
using TransactionBuilder.Dep.Fss.SubNoticeFss.Docs;
using TransactionBuilder.Dep.Fss.SubNoticeFss.Docs.DocDesc;
using TransactionBuilder.DocInfoFillers;
using TransactionBuilder.DocInfoFillers.DocSourceFiller;
using TransactionBuilder.Interfaces;
using TransactionBuilder.Interfaces.Base;
using TransactionBuilder.Interfaces.Dto.AppendData;
using TransactionBuilder.Interfaces.Filler;
using TransactionBuilder.Support;

namespace ModuleSystem.Tests
{
    public class PackContainerTests
    {
        /// <summary>
        /// Passed in as the rnsRegNum support value and as the key of DataAboutActor. The tests
        /// expect it back inside the container name and after the "tax." prefix of the sender
        /// subject id.
        /// </summary>
        private const string Rns = "1234567890";
        /// <summary>
        /// Anchored at both ends, so a name matches only when it is exactly 32 lowercase hex digits
        /// followed by .bin, with no path or prefix.
        /// </summary>
        private const string Bin = "^[0-9a-f]{32}\\.bin$";
        /// <summary>
        /// Taken straight from CodePagesEncodingProvider.Instance, so it works without
        /// Encoding.RegisterProvider. It decodes packageDescription.xml, whose declaration names
        /// windows-1251.
        /// </summary>
        private static readonly Encoding Win1251 = CodePagesEncodingProvider.Instance.GetEncoding(1251);
        private string _root;
        private IFileProvider _fileProvider;
        private ITransactionBuilder _builder;
        private ICreatePack _createPack;

        [SetUp]
        public void SetUp()
        {
            // A new directory per test keeps stored files from one test out of the next; TearDown
            // removes it recursively.
            _root = Path.Combine(Path.GetTempPath(), "pack-" + Guid.NewGuid());
            // The managed app's common container, the sub-notice part of 035 as TransactionBuildTests joins it,
            // then 098's AppBuilder.
            var services = ModuleServices.Build(_root).InitTransportAbstr()
                .AddSingleton<ITransactionBuilder, TransactionBuilder.TransactionBuilder>()
                .AddSingleton<IDocInfoFiller, DocInfoFiller>()
                .AddSingleton<ITransPackageDescBuilder>(new TransPackageDescBuilder(null, new[] { new FssDocSourceFiller() }))
                .AddSingleton<ISoapDataFiller, SoapDataFiller>()
                .AddSingleton<ITransBuilderDep, FssCommonTransBuilder>()
                .AddSingleton<ITranDocBuilderForEdo<FssDocFlowType>, SubNoticeFssTransBuilder>(nameof(SubNoticeFssTransBuilder))
                .AddSingleton<IBaseDataForDoc<SubNotifyFssDocType>, BaseDataForDescDocSubNotice>(nameof(BaseDataForDescDocSubNotice))
                .AddSingleton<IBaseDataForDoc<SubNotifyFssDocType>, SubNoticeElnDocBaseData>(nameof(SubNoticeElnDocBaseData))
                .AddSingleton<IDocBuilder<SubNotifyFssDocType>, SubNotifyElnDocBuilder>(nameof(SubNotifyElnDocBuilder))
                .AddSingleton<IDocBuilder<SubNotifyFssDocType>, SubNoticeFssDesc>(nameof(SubNoticeFssDesc));
            // ICreatePack is resolved only after this call, which adds the packer's registrations
            // to the same collection as the builder services above.
            PackContainer.Service.AppBuilder.Build(services);
            _fileProvider = services.Resolve<IFileProvider>();
            _builder = services.Resolve<ITransactionBuilder>();
            _createPack = services.Resolve<ICreatePack>();
        }

        [TearDown]
        public void TearDown()
        {
            if (Directory.Exists(_root)) Directory.Delete(_root, true);
        }

        [Test]
        public void SubNoticeTransactionIsPackedIntoANamedFssContainer()
        {
            var form = Encoding.UTF8.GetBytes("<form>подписка</form>");
            var trans = BuildSubNotice(form);
            // Reads the first document's stored bytes before packing, so they can be compared with
            // the bytes found inside the container.
            var soapBytes = _fileProvider.ReadBytes(trans.PackageDesc.PackageDocs.First().OriginalContent);

            // The cast gives access to the concrete result's fields checked below; it throws
            // InvalidCastException if the packer returns another type.
            var result = (TransBuildResult)_createPack.CreateTransResult(trans);

            // With Rns 1234567890 a matching name is FSS_tax.1234567890_tax_ followed by 32 hex
            // digits and _6_1.zip. The trailing 6 and 1 equal the DocflowType and
            // TransTypeForCreate set in BuildSubNotice.
            StringAssert.IsMatch("^FSS_tax\\." + Rns + "_tax_[0-9a-f]{32}_6_1\\.zip$", result.NameOfContainer);
            Assert.AreEqual(DepartmentType.Fss, result.Department);
            Assert.AreEqual(trans.PackageDesc.DocFlowId, result.DocFlowId);
            Assert.AreEqual(6, result.DocFlowType);
            Assert.AreEqual(1, result.TranType);
            Assert.AreEqual(trans.InputContainerInfo.MsgId, result.MsgId);
            Assert.AreEqual(".zip", result.ResPackage.FileExtention);

            // Three entries: packageDescription.xml plus one entry for each of the two documents
            // the builder produced.
            var entries = ReadZip(_fileProvider.ReadBytes(result.ResPackage));
            Assert.AreEqual(3, entries.Count);
            var descXml = Win1251.GetString(entries["packageDescription.xml"]);
            StringAssert.StartsWith("<?xml version=\"1.0\" encoding=\"windows-1251\"?>", descXml);
            StringAssert.Contains("<пакет версияФормата=\"ФСС:1.0\"", descXml);
            // The description is written without any namespace declaration, yet it still
            // deserializes below into FssXmlPackageDescription.
            StringAssert.DoesNotContain("xmlns", descXml);

            var desc = XmlSerializationHelper.XmlDeserialize<FssXmlPackageDescription>(descXml);
            Assert.AreEqual(trans.PackageDesc.DocFlowId, desc.DocFlowId);
            // Codes come out zero-padded to two digits: flow type 6 becomes "06", transaction 1
            // becomes "01", and the form's type 5 becomes "05".
            Assert.AreEqual("06", desc.DocFlowTypeCode);
            Assert.AreEqual("SubNotFssConfSender", desc.TransactionTypeName);
            Assert.AreEqual("01", desc.TransactionCode);
            Assert.AreEqual("tax." + Rns, desc.Sender.SubjectId);
            Assert.AreEqual("tax", desc.Receiver.SubjectId);
            Assert.AreEqual(trans.PackageDesc.SenderType.Identifier, desc.SenderType.ActorId);
            Assert.AreEqual(2, desc.Documents.Length);
            // Every non-description entry must be named by exactly one document's
            // Content.FileName, and the reverse; AreEquivalent ignores order.
            CollectionAssert.AreEquivalent(entries.Keys.Where(k => k != "packageDescription.xml"),
                desc.Documents.Select(d => d.Content.FileName));

            // The form is first and the builder's description document second, as the type names
            // and codes asserted for each show.
            var soapDoc = desc.Documents[0];
            Assert.AreEqual("ПодпискаУведомлениеЭЛН", soapDoc.DocumentTypeName);
            Assert.AreEqual("05", soapDoc.DocumentTypeСode);
            Assert.AreEqual("ПодпискаУведомлениеЭЛН.xml", soapDoc.InitialFileName);
            Assert.IsTrue(soapDoc.IsCompressed);
            Assert.IsNull(soapDoc.Signatures);
            StringAssert.IsMatch(Bin, soapDoc.Content.FileName);
            // A compressed document is a zip of one entry inside the container.
            var inner = ReadZip(entries[soapDoc.Content.FileName]).Single();
            // The inner entry uses the same name pattern, and its bytes must equal soapBytes, the
            // stored original content read before packing.
            StringAssert.IsMatch(Bin, inner.Key);
            CollectionAssert.AreEqual(soapBytes, inner.Value);
            Assert.AreEqual("Описание", desc.Documents[1].DocumentTypeName);
            Assert.AreEqual("07", desc.Documents[1].DocumentTypeСode);
        }

        [Test]
        public void UncompressedDocumentGoesInAsStoredWithItsSignatures()
        {
            var trans = BuildSubNotice(new byte[] { 1 });
            var doc = trans.PackageDesc.PackageDocs.First();
            // With compression off, the packer takes UnpactedSourceContent instead of
            // OriginalContent, writes it directly as an entry, and adds one entry per item of
            // SignDocs.
            doc.IsCompressed = false;
            doc.UnpactedSourceContent = Store(Encoding.UTF8.GetBytes("<signed/>"));
            doc.SignDocs = new List<ISignContent>
            {
                new SignContent { InternalDocId = Store(new byte[] { 7, 8 }).InternalDocId, FileExtention = ".sig", Role = "абонент" }
            };

            var result = _createPack.CreateTransResult(trans);

            var entries = ReadZip(_fileProvider.ReadBytes(result.ResPackage));
            // Four entries: the description, the uncompressed document, its single signature, and
            // the description document.
            Assert.AreEqual(4, entries.Count);
            var desc = XmlSerializationHelper.XmlDeserialize<FssXmlPackageDescription>(
                Win1251.GetString(entries["packageDescription.xml"]));
            var packed = desc.Documents[0];
            Assert.IsFalse(packed.IsCompressed);
            // The entry holds the stored text itself, not an inner zip as in the compressed case.
            Assert.AreEqual("<signed/>", Encoding.UTF8.GetString(entries[packed.Content.FileName]));
            var sign = packed.Signatures.Single();
            Assert.AreEqual("абонент", sign.Role);
            StringAssert.IsMatch(Bin, sign.FileName);
            CollectionAssert.AreEqual(new byte[] { 7, 8 }, entries[sign.FileName]);
        }

        [Test]
        public void PackingIsRefusedWithoutContentOrDepartmentPacker()
        {
            var noContent = BuildSubNotice(new byte[] { 1 });
            // The last document is the builder's description document; without OriginalContent
            // there is nothing to pack, so CreateTransResult throws. Assert.Throws<Exception>
            // passes only for exactly Exception, not for a subclass.
            noContent.PackageDesc.PackageDocs.Last().OriginalContent = null;
            var ex = Assert.Throws<Exception>(() => _createPack.CreateTransResult(noContent));
            StringAssert.Contains("Не найдено данных для запаковки", ex.Message);

            var otherDepartment = BuildSubNotice(new byte[] { 1 });
            // The department is changed after building, so the packer finds no entry for Fns and
            // throws with a missing-key message.
            otherDepartment.InputContainerInfo.DepartamentName = DepartmentType.Fns;
            ex = Assert.Throws<Exception>(() => _createPack.CreateTransResult(otherDepartment));
            StringAssert.Contains("не найдено ключа", ex.Message);
        }

        /// <summary>
        /// Runs the real builder for flow 6, transaction 1, with one SubNotifyElnDoc whose source
        /// is the given bytes. The builder adds the description document itself, which is why two
        /// documents come out.
        /// </summary>
        private ITransInfo BuildSubNotice(byte[] form) => _builder.Build(new TransBuildInfo
        {
            DepartmentName = DepartmentType.Fss,
            DocFlowId = Guid.NewGuid().ToString(),
            DocflowType = 6,
            TransTypeForCreate = 1,
            DocsTypeForCreate = new List<DocsTypeForCreate>
            {
                new DocsTypeForCreate { DocType = (int)SubNotifyFssDocType.SubNotifyElnDoc, SourceContentInfo = Store(form) }
            },
            InputSupportInfo = new Dictionary<string, List<string>> { { "rnsRegNum", new List<string> { Rns } } },
            InputTransInfo = new InputTransInfo
            {
                CryptoInfo = new CryptoData { DataAboutActor = new Dictionary<string, string> { { Rns, "AB12" } } }
            }
        });

        /// <summary>
        /// Saves the bytes under a new InternalDocId with a .xml extension and an empty original
        /// file name. The returned Content is the handle the builder, packer and tests read
        /// through.
        /// </summary>
        private Content Store(byte[] data)
        {
            var content = new Content { InternalDocId = Guid.NewGuid(), FileExtention = ".xml", OriginalFileName = "" };
            _fileProvider.SaveDocToStorage(content, new MemoryStream(data));
            return content;
        }

        /// <summary>
        /// Maps each entry's full name to its bytes. Every entry is copied before the archive is
        /// disposed, and ToDictionary throws if two entries share a name.
        /// </summary>
        private static Dictionary<string, byte[]> ReadZip(byte[] zip)
        {
            using (var archive = new ZipArchive(new MemoryStream(zip)))
                return archive.Entries.ToDictionary(e => e.FullName, e =>
                {
                    using (var s = e.Open())
                    using (var copy = new MemoryStream())
                    {
                        s.CopyTo(copy);
                        return copy.ToArray();
                    }
                });
        }
    }
}
