/*
 * Registers the zip and gzip operators together with the temp folder operator over a unique root,
 * and checks both round trips. The folder test zips two files into a stream and unpacks it,
 * comparing names and contents, including Cyrillic text and the byte 255. The gzip test packs a
 * stream and unpacks it again. TearDown disposes the provider before deleting the root, so the
 * temp folder operator removes its session folder first.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Helper.Module.Interfaces;
using Microsoft.Extensions.DependencyInjection;
using NUnit.Framework;
using TempFldOperator.Di;
using TempFldOperator.Interfaces.Settings.Impl;

namespace WebModule.Tests
{
    public class ZipNetHelperTests
    {
        private string _root;
        private ServiceProvider _provider;

        [SetUp]
        public void SetUp()
        {
            _root = Path.Combine(Path.GetTempPath(), "zipnet-" + Guid.NewGuid());
            // Registered as the web module's DiExtensions registers 029.
            _provider = Services.Build(s => s.AddTempFldOperator(new TempFldSettings { TempFolderPath = _root })
                .AddSingleton<IGzipModuleOperator, ZipNetHelper.GzipOperator>()
                .AddSingleton<IZipModuleOperator, ZipNetHelper.ZipModuleOperator>());
        }

        [TearDown]
        public void TearDown()
        {
            _provider.Dispose();
            if (Directory.Exists(_root)) Directory.Delete(_root, true);
        }

        [Test]
        public void FolderZippedAndUnpackedGivesSameFiles()
        {
            var source = Directory.CreateDirectory(Path.Combine(_root, "src")).FullName;
            File.WriteAllText(Path.Combine(source, "a.txt"), "первый");
            File.WriteAllBytes(Path.Combine(source, "b.bin"), new byte[] { 0, 1, 2, 255 });
            var zipOperator = _provider.GetRequiredService<IZipModuleOperator>();

            using var zip = zipOperator.CreateZipToStreamFromFolder(source);
            // UnpackZip reads zip.SourceStream as returned, with no rewind in between. Both
            // results are disposable and are released at the end of the test.
            using var desc = zipOperator.UnpackZip(zip.SourceStream);

            CollectionAssert.AreEquivalent(new[] { "a.txt", "b.bin" },
                Directory.GetFiles(desc.PathToFolderWithData).Select(Path.GetFileName));
            Assert.AreEqual("первый", File.ReadAllText(Path.Combine(desc.PathToFolderWithData, "a.txt")));
            CollectionAssert.AreEqual(new byte[] { 0, 1, 2, 255 }, File.ReadAllBytes(Path.Combine(desc.PathToFolderWithData, "b.bin")));
        }

        [Test]
        public void GzipPackedStreamUnpacksToSource()
        {
            // 500 repeats of the same 11-character token make 10,500 UTF-8 bytes of highly
            // repetitive text, since each Cyrillic letter takes two bytes. That keeps the packed
            // stream reliably shorter than the input.
            var content = Encoding.UTF8.GetBytes(string.Concat(Enumerable.Repeat("статистика;", 500)));
            var gzipOperator = _provider.GetRequiredService<IGzipModuleOperator>();

            using var packed = gzipOperator.GetPacktedStream(new MemoryStream(content));
            Assert.Less(packed.Length, content.Length);
            using var unpacked = gzipOperator.UnpackStream(packed);
            var read = new MemoryStream();
            unpacked.CopyTo(read);

            CollectionAssert.AreEqual(content, read.ToArray());
        }
    }
}
