/*
 * Checks the file store wired up through AddFileProvider with only a storage folder set. A stream
 * stored under a new id reads back byte for byte, and once deleted it is reported missing.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Config;
using Config.Interfaces;
using Config.Parts;
using FileProvider.FileSystem;
using FileProvider.FileSystem.Interfaces;
using Microsoft.Extensions.DependencyInjection;
using NUnit.Framework;

namespace WebModule.Tests
{
    public class FileProviderTests
    {
        [Test]
        public async Task StreamStoredUnderNewIdIsReadBackThenDeleted()
        {
            // A new folder for each run keeps ids from other runs out of the store, and the
            // finally block removes it even when an assertion fails.
            var folder = Path.Combine(Path.GetTempPath(), "webstore-" + Guid.NewGuid());
            var config = new WebAppConfig { FoldersSettings = new FolderSettings { PathToStorageFolder = folder } };
            // Joined as 082's DiExtensions joins 156.
            using var provider = Services.Build(s => s.AddSingleton<IWebAppConfig>(config).AddFileProvider());
            var store = provider.GetRequiredService<IFileProvider>();
            try
            {
                var id = await store.Store(new MemoryStream(new byte[] { 7, 8, 9 }));

                using (var read = store.Get(id))
                using (var copy = new MemoryStream())
                {
                    read.CopyTo(copy);
                    CollectionAssert.AreEqual(new byte[] { 7, 8, 9 }, copy.ToArray());
                }
                Assert.IsTrue(store.Delete(id));
                Assert.IsFalse(store.CheckThatExist(id));
                // Once deleted, the id is no longer served: CheckThatExist is false and Get throws
                // ArgumentException instead of returning an empty stream.
                Assert.Throws<ArgumentException>(() => store.Get(id));
            }
            finally
            {
                if (Directory.Exists(folder)) Directory.Delete(folder, true);
            }
        }
    }
}
