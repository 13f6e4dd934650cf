/*
 * Checks that temp files handed out by ITempManager inside a DI scope are deleted when the scope
 * is disposed. The provider is built from logging, the temp-folder operator rooted at a per-test
 * folder, and the internal helpers. The test makes one path-based file and one stream-based file,
 * confirms both exist, then ends the scope and checks both are gone.
 */
using System;
using System.IO;
using Helper.Impl;
using Helper.Interface.Temp;
using Microsoft.Extensions.DependencyInjection;
using NUnit.Framework;
using TempFldOperator.Di;
using TempFldOperator.Interfaces.Settings.Impl;

namespace Libraries.Tests
{
    public class HelperImplTests
    {
        /// <summary>
        /// Root of the temp folder; it is only named in SetUp, not created here, so TearDown checks
        /// that it exists before deleting.
        /// </summary>
        private string _root;

        [SetUp]
        public void SetUp() => _root = Path.Combine(Path.GetTempPath(), "helperimpl-" + Guid.NewGuid());

        [TearDown]
        public void TearDown()
        {
            if (Directory.Exists(_root)) Directory.Delete(_root, true);
        }

        [Test]
        public void ScopeTempFilesAreGoneWhenTheScopeEnds()
        {
            using var provider = new ServiceCollection().AddLogging()
                .AddTempFldOperator(new TempFldSettings { TempFolderPath = _root })
                .AddInternalHelpers()
                .BuildServiceProvider();
            string file, streamFile;
            using (var scope = provider.CreateScope())
            {
                // Resolved from the scope rather than the root provider, so its files are tied to
                // this scope's disposal.
                var temp = scope.ServiceProvider.GetRequiredService<ITempManager>();
                file = temp.CreateTempFile();
                File.WriteAllText(file, "x");
                // Cast to FileStream to learn the backing path through Name; one byte is written
                // before the existence check.
                var stream = (FileStream)temp.CreateStream();
                stream.WriteByte(1);
                streamFile = stream.Name;
                Assert.IsTrue(File.Exists(file) && File.Exists(streamFile));
            }

            Assert.IsFalse(File.Exists(file));
            Assert.IsFalse(File.Exists(streamFile));
        }
    }
}
