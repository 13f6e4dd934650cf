/*
 * Serves document reads, saves and existence checks by forwarding each call to one
 * FileProviderFactory built in the constructor. The constructor creates the factory with a logger
 * and the gzip operator, then registers every injected internal provider with it, so every public
 * method relies on that registration having run first.
 */
using System.Collections.Generic;
using System.IO;
using Common.Interfaces.Support;
using FileProvider.Common;
using FileProvider.Common.Interfaces;
using FileProvider.Interfaces;
using Helper.Module.Interfaces;
using Logger.Interfaces;

namespace FileProvider.Service
{
    public class FileProvider : IFileProvider
    {
        private readonly IFileProviderFactory _fileProviderFactory;

        public FileProvider(ILoggerFactory loggerFactory, IGzipModuleOperator gzipOperator, IEnumerable<IFileProviderInternal> fileProviderInternals)
        {
            _fileProviderFactory = new FileProviderFactory(loggerFactory.CreateLogger<FileProviderFactory>(), gzipOperator);
            // Must follow the factory's creation, because InitFactory writes into
            // _fileProviderFactory.
            InitFactory(fileProviderInternals);
        }

        private void InitFactory(IEnumerable<IFileProviderInternal> fileProviderInternals)
        {
            // Each provider is added under its own PriorityType and Name; an empty sequence leaves
            // the factory with nothing registered.
            foreach (var fileProviderInternal in fileProviderInternals)
                _fileProviderFactory.AddNewInstanse(fileProviderInternal.PriorityType, fileProviderInternal.Name, fileProviderInternal, false);
        }

        public Stream GetDocStream(IContentInfo docStorageDesc)
        {
            return _fileProviderFactory.GetDocStream(docStorageDesc);
        }

        /// <summary>
        /// The removeOriginalFile flag is passed to the factory unchanged and defaults to false.
        /// </summary>
        public void SaveDocToStorage(IContentInfo docStorageDesc, string pathToFile, bool removeOriginalFile = false)
        {
            _fileProviderFactory.SaveDocToStorage(docStorageDesc, pathToFile, removeOriginalFile);
        }

        public void SaveDocToStorage(IContentInfo docStorageDesc, Stream docStream)
        {
            _fileProviderFactory.SaveDocToStorage(docStorageDesc, docStream);
        }

        public bool CheckThatExist(IContentInfo contentInfo)
        {
            return _fileProviderFactory.CheckThatExist(contentInfo);
        }
    }
}
