/*
 * Combines several storage providers, ranked by priority, into one store. Reads walk the providers
 * in ascending key order and take the document from the first one that holds it. If that provider
 * does not have the lowest key, the document is first copied into every provider with a lower key,
 * and the result is then unpacked. Writes gzip-pack the document and store it in each provider,
 * highest key first. AddNewInstanse must register providers before any read or write, and it also
 * tracks the lowest key seen.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common.Interfaces.Support;
using FileProvider.Common.Interfaces;
using FileProvider.Common.Model;
using FileProvider.Common.Support;
using FileProvider.Interfaces;
using FileProvider.Interfaces.Enum;
using Helper.Module.Interfaces;
using Logger.Interfaces;

namespace FileProvider.Common
{
    public class FileProviderFactory : IFileProviderFactory
    {
        private readonly ILogger<FileProviderFactory> _logger;
        private readonly IGzipModuleOperator _gzipOperator;
        /// <summary>
        /// Lowest key registered so far; a successful read returns its stream from a provider with
        /// this key.
        /// </summary>
        private PriorityType _minimalPriorityType;

        public FileProviderFactory(ILogger<FileProviderFactory> logger, IGzipModuleOperator gzipOperator)
        {
            _logger = logger;
            _gzipOperator = gzipOperator;
        }

        /// <summary>
        /// Enumerated in ascending key order; the comparer lets several providers share one
        /// priority.
        /// </summary>
        private readonly SortedDictionary<PriorityType, FileProviderPart> _fileProviders =
            new SortedDictionary<PriorityType, FileProviderPart>(new DuplicateKeyComparer<PriorityType>());

        public void AddNewInstanse(PriorityType weight, string name, IFileProviderInternal providerInternal,
            bool isNededSave = false)
        {
            _fileProviders.Add(weight, new FileProviderPart { FileProviderInternal = providerInternal, ThrowErrorWhenNotSave = isNededSave, NameOf = name });

            // The Count check seeds the minimum on the first add, because the field starts at its
            // default value; for example, adding 3, then 1, then 2 leaves it at 1.
            if (_fileProviders.Count == 1 || _minimalPriorityType > weight)
                _minimalPriorityType = weight;
        }

        public Stream GetDocStream(IContentInfo docStorageDesc)
        {
            Stream result = null;
            foreach (var fileProviderPairs in _fileProviders)
            {
                if (fileProviderPairs.Value.FileProviderInternal.CheckThatExist(docStorageDesc))
                {
                    // Example: providers keyed 1, 2 and 3, with the document stored only in 2 and
                    // 3. Key 1 misses and key 2 hits; since 2 is not the minimum of 1, the
                    // document is copied into provider 1 and read back from it.
                    result = fileProviderPairs.Key == _minimalPriorityType
                        ? fileProviderPairs.Value.FileProviderInternal.Get(docStorageDesc)
                        : SaveToLowestProviderAndGet(docStorageDesc, fileProviderPairs.Key, fileProviderPairs.Value);
                    break;
                }
            }
            if (result == null)
            {
                throw new FileNotFoundException($"В представленных провайдерах не найдено файла c id [{docStorageDesc.InternalDocId}]");
            }
            // The raw provider stream is disposed once UnpackStream returns, so the caller gets
            // only the unpacked stream.
            using (var tmpStream = result)
            {
                return _gzipOperator.UnpackStream(tmpStream);
            }
        }

        public void SaveDocToStorage(IContentInfo docStorageDesc, string pathToFile, bool removeOriginalFile = false)
        {
            using (var fileStream = new FileStream(pathToFile, FileMode.Open, FileAccess.ReadWrite))
            {
                SaveDocToStorage(docStorageDesc, fileStream);
            }
            if (removeOriginalFile)
            {
                File.Delete(pathToFile);
            }
        }

        public void SaveDocToStorage(IContentInfo docStorageDesc, Stream docStream)
        {
            using (var resultStream = _gzipOperator.GetPacktedStream(docStream))
            {
                var noErrors = false;
                // Reverse goes from the highest key to the lowest, so the lowest-key provider is
                // written last.
                foreach (var fileProvider in _fileProviders.Reverse())
                {
                    try
                    {
                        fileProvider.Value.FileProviderInternal.Store(docStorageDesc, resultStream);
                        // Set after any single success, so one working provider is enough to avoid
                        // the final exception.
                        noErrors = true;
                    }
                    catch (Exception ex)
                    {
                        _logger.LogError(ex,$"Ошибка при сохранение в храниище [{fileProvider.Value.NameOf}]");
                        if (fileProvider.Value.ThrowErrorWhenNotSave)
                            throw;
                    }
                    // Rewinds the packed stream so the next provider reads it from the start; a
                    // non-seekable stream is left wherever the last store stopped.
                    if (resultStream.CanSeek)
                        resultStream.Seek(0, SeekOrigin.Begin);
                }
                if (!noErrors)
                {
                    throw new Exception("Ошибка при сохранения данных по хранилищам");
                }
            }
        }

        public bool CheckThatExist(IContentInfo contentInfo)
        {
            var isExist = false;
            // Every provider is asked even after a hit; the result is true if any of them holds
            // the content.
            foreach (var fileProvider in _fileProviders)
            {
                if (fileProvider.Value.FileProviderInternal.CheckThatExist(contentInfo))
                {
                    isExist = true;
                }
            }
            return isExist;
        }

        private Stream SaveToLowestProviderAndGet(IContentInfo docStorageDesc, PriorityType priorityType, FileProviderPart existDocProvider)
        {
            FileProviderPart minimalProvider = null;
            // Only keys strictly below the holding provider's key are targets, so other entries
            // that share its key are skipped.
            var notExistingValues = _fileProviders.Where(q => q.Key < priorityType).ToList();
            if (!notExistingValues.Any())
                throw new Exception("Ошибка при попытке сохранения документа. НЕТ провайдера ниже по приоритету!");
            if (!existDocProvider.FileProviderInternal.CheckThatExist(docStorageDesc))
            {
                throw new Exception("Документ ожидающийся в приведенном провайдере не найден");
            }
            using (var existDocStream = existDocProvider.FileProviderInternal.Get(docStorageDesc))
            {
                foreach (var provider in notExistingValues)
                {
                    // Remembers the minimum-key provider, so the copy just stored there is the one
                    // returned.
                    if (provider.Key == _minimalPriorityType)
                    {
                        minimalProvider = provider.Value;
                    }
                    provider.Value.FileProviderInternal.Store(docStorageDesc, existDocStream);
                    // Rewinds the source between stores so each lower provider receives the whole
                    // document.
                    if (existDocStream.CanSeek)
                        existDocStream.Seek(0, SeekOrigin.Begin);
                }
            }
            if (minimalProvider == null)
                throw new Exception("Не найден менее приоритетный провайдер! Документ не был сохранен");
            return minimalProvider.FileProviderInternal.Get(docStorageDesc);
        }
    }
}
