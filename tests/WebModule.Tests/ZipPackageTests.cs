/*
 * Round-trips a zip archive through the IZipOperator service. A temp file, a byte stream and a
 * serialized object are added, and the archive is closed into a stream. It is then reopened from
 * that stream, each entry is read back and compared, and an absent entry is looked up.
 */
using System.IO;
using System.Threading.Tasks;
using Helper.Interfaces.Exc;
using Helper.Interfaces.Zip;
using Helper.Zip.DepInj;
using Microsoft.Extensions.DependencyInjection;
using NUnit.Framework;

namespace WebModule.Tests
{
    public class ZipPackageTests
    {
        public class BatchDesc
        {
            public string Name { get; set; }

            public int Count { get; set; }
        }

        [Test]
        public async Task FilesStreamsAndJsonAddedToZipAreReadBackFromTheClosedArchive()
        {
            var filePath = Path.GetTempFileName();
            // The Cyrillic letter checks that non-ASCII text survives the file entry unchanged.
            File.WriteAllText(filePath, "a;b;в");
            // Includes 0 and 255 to cover both ends of the byte range.
            var streamBytes = new byte[] { 9, 8, 7, 0, 255 };
            using var provider = Services.Build(s => s.AddZipOperators());
            var zipOperator = provider.GetRequiredService<IZipOperator>();

            var zip = zipOperator.CreateZip();
            await zipOperator.AddToZip(zip, filePath, "report.csv");
            await zipOperator.AddToZip(zip, new MemoryStream(streamBytes), "inner.bin");
            await zipOperator.AddFileFromValue(zip, new BatchDesc { Name = "пачка", Count = 3 }, "batch_desc.json");
            using var saved = zipOperator.CloseZipWithReturn(zip);
            // The source file is deleted before reading, so the later reads can only come from the
            // archive.
            File.Delete(filePath);

            // Rewound so that reopening reads the saved archive from its start.
            saved.Position = 0;
            var read = zipOperator.CreateZip(saved);
            CollectionAssert.AreEqual(streamBytes, await zipOperator.GetBytesFromZip(read, "inner.bin"));
            using (var entry = await zipOperator.GetStreamFromZip(read, "report.csv"))
                Assert.AreEqual("a;b;в", new StreamReader(entry).ReadToEnd());
            var desc = await zipOperator.ReadJsonFromZip<BatchDesc>(read, "batch_desc.json");
            Assert.AreEqual("пачка", desc.Name);
            Assert.AreEqual(3, desc.Count);
            // An absent entry must raise EntityNotFoundException rather than yield empty bytes.
            Assert.ThrowsAsync<EntityNotFoundException>(() => zipOperator.GetBytesFromZip(read, "missing.bin"));
            zipOperator.CloseZip(read);
        }
    }
}
