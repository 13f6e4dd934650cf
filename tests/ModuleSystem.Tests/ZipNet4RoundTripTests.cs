/*
 * Checks that a file, an in-memory stream and an object saved as JSON, once added to a zip, come
 * back unchanged after the zip is saved to bytes and reopened from those bytes. The operator is
 * resolved by calling the generic Resolve through reflection, because the contract type is only
 * found at run time from ZipOperator's interfaces. Entries are added before CloseZipWithReturn,
 * and reading uses only the copied byte array. The temp folder operator is disposed in finally,
 * whether or not an assertion fails.
 */
using System;
using System.IO;
using System.Linq;
using DepInj.Interfaces;
using DepInj.Unity;
using Helper.Zip.Net4;
using Helper.Zip.Net4.DI;
using Microsoft.Extensions.Logging.Abstractions;
using NUnit.Framework;
using TempFldOperator.Interfaces;
using TempFldOperator.Interfaces.Settings.Impl;

namespace ModuleSystem.Tests
{
    public class ZipNet4RoundTripTests
    {
        /// <summary>
        /// Holds a non-ASCII string and a number, and both must survive the JSON write and read.
        /// </summary>
        public class BatchDesc
        {
            public string Name { get; set; }

            public int Count { get; set; }
        }

        [Test]
        public void FilesStreamsAndJsonAddedToZipAreReadBackFromItsBytes()
        {
            // A GUID in the folder name keeps repeated or parallel runs from sharing a root.
            var root = Path.Combine(Path.GetTempPath(), "zipnet4-" + Guid.NewGuid());
            var tempFld = new TempFldOperator.TempFldOperator(NullLogger<TempFldOperator.TempFldOperator>.Instance,
                new TempFldSettings { TempFolderPath = root });
            try
            {
                var services = new ServiceCollection().AddSingleton<ITempFldOperator>(tempFld).AddZipOperators();
                // 004 brings its own synchronous Helper.Interfaces.Zip, which stands beside 177's (through 064) in
                // this project, so the contract is taken from 004's class instead of being named.
                var contract = typeof(ZipOperator).GetInterfaces().Single();
                // Single() throws unless ZipOperator implements exactly one interface; the
                // parameterless Resolve made generic over it is the same as Resolve<contract>(),
                // and the result is cast back so the concrete members can be called.
                var zipOperator = (ZipOperator)typeof(IServiceCollection).GetMethod(nameof(IServiceCollection.Resolve), Type.EmptyTypes)
                    .MakeGenericMethod(contract).Invoke(services, null);
                var filePath = Path.Combine(tempFld.CurrentSessionTempFolder, "report.csv");
                // The file is later compared byte for byte with File.ReadAllBytes, so the encoding
                // WriteAllText chooses has no effect on the assertion.
                File.WriteAllText(filePath, "a;b;в");
                var streamBytes = new byte[] { 9, 8, 7, 0, 255 };

                var zip = zipOperator.CreateZip();
                zipOperator.AddToZip(zip, filePath);
                zipOperator.AddToZip(zip, new MemoryStream(streamBytes), "inner.bin");
                zipOperator.AddFileFromValue(zip, new BatchDesc { Name = "пачка", Count = 3 }, "batch_desc.json");
                byte[] zipBytes;
                using (var saved = zipOperator.CloseZipWithReturn(zip))
                {
                    // Rewinding first means the copy does not depend on where CloseZipWithReturn
                    // left the position; ReadExactly throws if fewer than Length bytes can be
                    // read.
                    saved.Position = 0;
                    zipBytes = new byte[saved.Length];
                    saved.ReadExactly(zipBytes);
                }

                // The test expects the file to be stored under its bare file name, and the stream
                // and the JSON under the names passed when they were added.
                var read = zipOperator.CreateZip(zipBytes);
                CollectionAssert.AreEqual(File.ReadAllBytes(filePath), zipOperator.GetBytesFromZip(read, "report.csv"));
                CollectionAssert.AreEqual(streamBytes, zipOperator.GetBytesFromZip(read, "inner.bin"));
                var desc = zipOperator.ReadJsonFromZip<BatchDesc>(read, "batch_desc.json");
                Assert.AreEqual("пачка", desc.Name);
                Assert.AreEqual(3, desc.Count);
                zipOperator.CloseZip(read);
            }
            finally
            {
                tempFld.Dispose();
            }
        }
    }
}
