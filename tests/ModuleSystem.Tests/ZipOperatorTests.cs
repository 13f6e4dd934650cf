/*
 * Tests the zip and gzip module operators, resolved from a service collection built the way the
 * managed app builds it: a logger, a temp folder operator rooted in a per-test folder, then the
 * zip operator. Each test gets a fresh GUID-named root, which TearDown deletes recursively. The
 * tests cover zipping a folder, where only top-level files are kept, zipping a single stream, and
 * a gzip round trip. They also check that bad input is refused, including an entry path that
 * points outside the target folder, which must leave nothing extracted.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using DepInj.Interfaces;
using DepInj.Unity;
using Helper.Module.Interfaces;
using Logger.NLog.DepInj;
using ManagedApp.BuiderExt;
using NUnit.Framework;
using TempFldOperator.Interfaces;

namespace ModuleSystem.Tests
{
    public class ZipOperatorTests
    {
        /// <summary>
        /// Root handed to the temp folder operator; everything under it is removed in TearDown.
        /// </summary>
        private string _root;
        private IServiceCollection _services;

        [SetUp]
        public void SetUp()
        {
            _root = Path.Combine(Path.GetTempPath(), "zipmod-" + Guid.NewGuid());
            // Joined as the managed app's InitZipOperator joins 064.
            _services = new ServiceCollection().AddLogger().InitTempFolderOperator(_root).InitZipOperator();
        }

        [TearDown]
        public void TearDown()
        {
            // Guarded because a test may end without anything having created the root.
            if (Directory.Exists(_root)) Directory.Delete(_root, true);
        }

        [Test]
        public void FolderZippedAndUnpackedGivesSameTopLevelFiles()
        {
            var source = Directory.CreateDirectory(Path.Combine(_root, "src")).FullName;
            File.WriteAllText(Path.Combine(source, "a.txt"), "первый");
            File.WriteAllBytes(Path.Combine(source, "b.bin"), new byte[] { 0, 1, 2, 255 });
            // The file under sub is not in the expected list, so neither the subfolder nor its
            // file may show up after unpacking.
            Directory.CreateDirectory(Path.Combine(source, "sub"));
            File.WriteAllText(Path.Combine(source, "sub", "skipped.txt"), "x");
            var zipOperator = _services.Resolve<IZipModuleOperator>();

            string unpacked;
            // Disposing the unpack description is expected to remove its folder; this is checked
            // after the using block ends.
            using (var zip = zipOperator.CreateZipToStreamFromFolder(source))
            using (var desc = zipOperator.UnpackZip(zip.SourceStream))
            {
                unpacked = desc.PathToFolderWithData;
                CollectionAssert.AreEquivalent(new[] { "a.txt", "b.bin" },
                    Directory.GetFileSystemEntries(unpacked).Select(Path.GetFileName));
                Assert.AreEqual("первый", File.ReadAllText(Path.Combine(unpacked, "a.txt")));
                CollectionAssert.AreEqual(new byte[] { 0, 1, 2, 255 }, File.ReadAllBytes(Path.Combine(unpacked, "b.bin")));
            }
            Assert.IsFalse(Directory.Exists(unpacked));
        }

        [Test]
        public void StreamZippedGivesItsSingleFileBack()
        {
            var content = Encoding.UTF8.GetBytes("<doc>содержимое</doc>");
            var zipOperator = _services.Resolve<IZipModuleOperator>();

            using var zip = zipOperator.CreateZipFromStream(new MemoryStream(content), "doc.xml");
            using var file = zipOperator.GetFirstOfFileFromZip(zip.SourceStream);
            // Rewound because the test does not assume where extraction left the stream's
            // position.
            file.SourceStream.Seek(0, SeekOrigin.Begin);
            var read = new MemoryStream();
            file.SourceStream.CopyTo(read);

            CollectionAssert.AreEqual(content, read.ToArray());
        }

        [Test]
        public void GzipPackedStreamUnpacksToSource()
        {
            // Text repeated 500 times compresses well, so the packed length can be asserted to be
            // below the source length.
            var content = Encoding.UTF8.GetBytes(string.Concat(Enumerable.Repeat("статистика;", 500)));
            var gzipOperator = _services.Resolve<IGzipModuleOperator>();

            using var packed = gzipOperator.GetPacktedStream(new MemoryStream(content));
            // 0x1f and 0x8b are the two magic bytes that begin every gzip stream (RFC 1952).
            Assert.AreEqual(0x1f, packed.ReadByte());
            Assert.AreEqual(0x8b, packed.ReadByte());
            Assert.Less(packed.Length, content.Length);
            using var unpacked = gzipOperator.UnpackStream(packed);
            var read = new MemoryStream();
            unpacked.CopyTo(read);

            CollectionAssert.AreEqual(content, read.ToArray());
        }

        [Test]
        public void EmptyFolderBrokenArchiveAndSeveralEntriesAreRefused()
        {
            var zipOperator = _services.Resolve<IZipModuleOperator>();
            var empty = Directory.CreateDirectory(Path.Combine(_root, "empty")).FullName;
            var twoEntries = new MemoryStream();
            // leaveOpen is true so twoEntries stays usable after disposing the archive, which is
            // when the archive writes its entry directory.
            using (var archive = new ZipArchive(twoEntries, ZipArchiveMode.Create, true))
            {
                archive.CreateEntry("one.txt");
                archive.CreateEntry("two.txt");
            }

            // NUnit's Throws<Exception> requires exactly System.Exception, not a subclass, while
            // Catch accepts any exception type for the non-zip bytes.
            Assert.Throws<Exception>(() => zipOperator.CreateZipToStreamFromFolder(empty));
            Assert.Throws<Exception>(() => zipOperator.GetFirstOfFileFromZip(twoEntries));
            Assert.Catch(() => zipOperator.UnpackZip(new MemoryStream(Encoding.ASCII.GetBytes("not a zip at all"))));
        }

        [Test]
        public void EntryPointingOutsideTheFolderStopsTheWholeUnpack()
        {
            var zipPath = Path.Combine(Directory.CreateDirectory(_root).FullName, "evil.zip");
            using (var archive = ZipFile.Open(zipPath, ZipArchiveMode.Create))
            {
                using (var writer = new StreamWriter(archive.CreateEntry("good.txt").Open())) writer.Write("ok");
                // The entry name climbs one level above whatever folder it is extracted into.
                using (var writer = new StreamWriter(archive.CreateEntry("../escaped.txt").Open())) writer.Write("bad");
            }
            var zipOperator = _services.Resolve<IZipModuleOperator>();

            Assert.Throws<Exception>(() => zipOperator.UnpackZip(zipPath));

            // No .txt file may remain anywhere in the session folder, not even good.txt, which
            // comes first in the archive, so the whole unpack must be refused rather than only the
            // bad entry.
            var session = _services.Resolve<ITempFldOperator>().CurrentSessionTempFolder;
            Assert.IsEmpty(Directory.GetFiles(session, "*.txt", SearchOption.AllDirectories));
            Assert.IsFalse(File.Exists(Path.Combine(session, "escaped.txt")));
        }
    }
}
