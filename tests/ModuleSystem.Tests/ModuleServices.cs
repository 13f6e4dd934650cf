/*
 * Sets up a dependency container for module-system tests and adds helpers around its file
 * provider. SaveContainer builds a zip in memory with Zip, optionally putting a windows-1251
 * package description first, and stores it through SaveDocToStorage. ReadBytes reads a stored
 * document back through GetDocStream into a byte array.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Common.Interfaces.Support;
using DepInj.Interfaces;
using DepInj.Unity;
using FileProvider.FileSystem;
using FileProvider.Interfaces;
using Logger.NLog.DepInj;
using ManagedApp.BuiderExt;
using MessageBroker.Messages.Dto.PackageDesc.DocDesc;
using Settings.Interfaces;

namespace ModuleSystem.Tests
{
    /// <summary>
    /// Builds the module system's container as ManagedApp's AppBuilder joins it: code pages, logger, zip operators,
    /// the temp folder under root and the file-system file provider (118 over 156); each test chains its own steps.
    /// </summary>
    internal static class ModuleServices
    {
        public static IServiceCollection Build(string root, TestAppSettings settings = null)
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            // With no settings given, local storage goes to root/storage beside the temp folder
            // root/tmp, so each test's files stay under its own root.
            return new ServiceCollection().AddLogger()
                .InitZipOperator()
                .InitTempFolderOperator(Path.Combine(root, "tmp"))
                .AddSingleton<IAppSettings>(settings ?? new TestAppSettings { LocalStorageFolder = Path.Combine(root, "storage") })
                .AddSingleton<IFileProviderInternal, FileProviderFileSystem>("FileSystem")
                .AddSingleton<IFileProvider, FileProvider.Service.FileProvider>();
        }

        public static byte[] ReadBytes(this IFileProvider files, IContentInfo content)
        {
            using (var stream = files.GetDocStream(content))
            using (var copy = new MemoryStream())
            {
                stream.CopyTo(copy);
                return copy.ToArray();
            }
        }

        public static byte[] Zip(params (string Name, byte[] Data)[] files)
        {
            var ms = new MemoryStream();
            // The archive leaves the memory stream open, and its entries and central directory are
            // complete only once the archive is disposed, so the bytes are taken after the using
            // block.
            using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
                foreach (var file in files)
                    using (var entry = zip.CreateEntry(file.Name).Open())
                        entry.Write(file.Data, 0, file.Data.Length);
            return ms.ToArray();
        }

        /// <summary>
        /// An incoming container in the store: the description in windows-1251 (when given) and the files.
        /// </summary>
        public static Content SaveContainer(this IFileProvider files, string description, params (string Name, byte[] Data)[] entries)
        {
            // The description becomes the archive's first entry; a null description leaves it out.
            if (description != null)
                entries = entries.Prepend(("packageDescription.xml", CodePagesEncodingProvider.Instance.GetEncoding(1251).GetBytes(description))).ToArray();
            // A fresh id on each call keeps every saved container a separate document in the
            // store.
            var content = new Content { InternalDocId = Guid.NewGuid(), FileExtention = ".zip", OriginalFileName = "in.zip" };
            files.SaveDocToStorage(content, new MemoryStream(Zip(entries)));
            return content;
        }
    }
}
