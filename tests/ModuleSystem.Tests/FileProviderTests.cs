/*
 * Exercises IFileProvider resolved from module services built over a per-test root folder; the
 * tests expect the file-system back end to keep each document under storage named by its
 * InternalDocId. They cover a round trip with gzip on disk, an unknown id, and a second back end
 * registered as FB that can supply a document the file system lost. They also cover a failing back
 * end being skipped on save and a source file being removed only on request. MemoryBackend is that
 * in-memory second back end, and its Fail flag makes Store throw.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Common.Interfaces.Support;
using DepInj.Interfaces;
using FileProvider.Interfaces;
using FileProvider.Interfaces.Enum;
using NUnit.Framework;

namespace ModuleSystem.Tests
{
    public class FileProviderTests
    {
        private string _root;
        private string _storage;
        /// <summary>
        /// Built fresh in each SetUp, so back ends added by one test do not reach another.
        /// </summary>
        private IServiceCollection _services;

        [SetUp]
        public void SetUp()
        {
            _root = Path.Combine(Path.GetTempPath(), "fileprov-" + Guid.NewGuid());
            _storage = Path.Combine(_root, "storage");
            _services = ModuleServices.Build(_root);
        }

        [TearDown]
        public void TearDown()
        {
            if (Directory.Exists(_root)) Directory.Delete(_root, true);
        }

        [Test]
        public void StoredDocumentIsReadBackEqualAndKeptPacked()
        {
            var doc = NewDoc();
            var provider = _services.Resolve<IFileProvider>();

            provider.SaveDocToStorage(doc, new MemoryStream(Content));

            Assert.IsTrue(provider.CheckThatExist(doc));
            CollectionAssert.AreEqual(Content, provider.ReadBytes(doc));
            // The file on disk is named by the id alone, without extension, and starts with the
            // gzip magic bytes 1F 8B.
            var stored = File.ReadAllBytes(Path.Combine(_storage, doc.InternalDocId.ToString()));
            CollectionAssert.AreEqual(new byte[] { 0x1f, 0x8b }, new[] { stored[0], stored[1] }, "gzip on disk");
        }

        [Test]
        public void UnknownIdIsReportedMissing()
        {
            var provider = _services.Resolve<IFileProvider>();
            var doc = NewDoc();

            Assert.IsFalse(provider.CheckThatExist(doc));
            // Reading a missing document throws FileNotFoundException, while the existence check
            // only returns false.
            Assert.Throws<FileNotFoundException>(() => provider.GetDocStream(doc));
        }

        [Test]
        public void DocumentFoundOnlyInHigherBackendIsCopiedToFileSystem()
        {
            // Added before resolving so the provider sees both back ends; the save below stores
            // into both.
            _services.AddSingleton<IFileProviderInternal>(new MemoryBackend(), "FB");
            var provider = _services.Resolve<IFileProvider>();
            var doc = NewDoc();
            provider.SaveDocToStorage(doc, new MemoryStream(Content));
            var local = Path.Combine(_storage, doc.InternalDocId.ToString());
            // With the local copy gone, the document exists only in the memory back end; reading
            // must fall back to it and write the file back to storage.
            File.Delete(local);

            CollectionAssert.AreEqual(Content, provider.ReadBytes(doc));
            Assert.IsTrue(File.Exists(local));
        }

        [Test]
        public void SaveSkipsFailingBackendButFailsWhenNoneStores()
        {
            // This back end throws on every Store; the save still succeeds because the file system
            // stores the document.
            _services.AddSingleton<IFileProviderInternal>(new MemoryBackend { Fail = true }, "FB");
            var provider = _services.Resolve<IFileProvider>();
            var doc = NewDoc();

            provider.SaveDocToStorage(doc, new MemoryStream(Content));
            CollectionAssert.AreEqual(Content, provider.ReadBytes(doc));

            // A plain file in place of the storage folder makes the file-system back end fail too;
            // with no back end storing, Save throws, and Assert.Throws requires exactly Exception.
            Directory.Delete(_storage, true);
            File.WriteAllText(_storage, "not a folder");
            Assert.Throws<Exception>(() => provider.SaveDocToStorage(NewDoc(), new MemoryStream(Content)));
        }

        [Test]
        public void SaveFromPathRemovesOriginalOnlyWhenAsked()
        {
            var provider = _services.Resolve<IFileProvider>();
            var source = Path.Combine(_root, "source.bin");
            File.WriteAllBytes(source, Content);

            // The two-argument overload keeps the source file; passing true as the third argument
            // removes it after storing.
            provider.SaveDocToStorage(NewDoc(), source);
            Assert.IsTrue(File.Exists(source));

            var doc = NewDoc();
            provider.SaveDocToStorage(doc, source, true);
            Assert.IsFalse(File.Exists(source));
            CollectionAssert.AreEqual(Content, provider.ReadBytes(doc));
        }

        private static readonly byte[] Content = { 1, 2, 3, 0, 255, 42 };

        private static ContentInfo NewDoc() => new ContentInfo { InternalDocId = Guid.NewGuid(), FileExtention = "xml" };

        /// <summary>
        /// Minimal IContentInfo carrying only an id and an extension.
        /// </summary>
        private class ContentInfo : IContentInfo
        {
            public Guid InternalDocId { get; set; }

            public string FileExtention { get; set; }
        }

        /// <summary>
        /// Stands in for the Firebird back end ("FB"), which needs a database.
        /// </summary>
        private class MemoryBackend : IFileProviderInternal
        {
            /// <summary>
            /// Documents keyed by id; Store overwrites any earlier copy under the same id.
            /// </summary>
            private readonly Dictionary<Guid, byte[]> _docs = new Dictionary<Guid, byte[]>();

            public bool Fail { get; set; }

            public string Name => "Memory";

            public PriorityType PriorityType => PriorityType.Bases;

            public void Store(IContentInfo contentInfo, Stream stream)
            {
                if (Fail) throw new IOException("backend down");
                // The stream is copied out, so the stored bytes do not depend on the caller's
                // stream afterwards.
                var copy = new MemoryStream();
                stream.CopyTo(copy);
                _docs[contentInfo.InternalDocId] = copy.ToArray();
            }

            /// <summary>
            /// An unknown id throws KeyNotFoundException from the dictionary.
            /// </summary>
            public Stream Get(IContentInfo contentInfo) => new MemoryStream(_docs[contentInfo.InternalDocId]);

            public bool CheckThatExist(IContentInfo contentInfo) => _docs.ContainsKey(contentInfo.InternalDocId);
        }
    }
}
