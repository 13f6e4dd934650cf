/*
 * Builds and extracts zip archives with DotNetZip, staging every result in a temporary file or
 * folder from the temp-folder operator. Reading methods pass through ZipStreamAction, which
 * rewinds the input and opens the archive. Creating methods pass through CreateZipAction, which
 * supplies an empty ZipFile. Both wrappers dispose the ZipFile once the callback returns, and both
 * log and rethrow failures. The returned descriptors own their temp file or folder, so the caller
 * must dispose them to clean up, and any returned stream is already rewound to position zero.
 */
using Helper.Module.Interfaces;
using Helper.Module.Interfaces.Support;
using Ionic.Zip;
using Microsoft.Extensions.Logging;
using System;
using System.IO;
using System.Linq;
using TempFldOperator.Interfaces;
using ZipNetHelper.Model;

namespace ZipNetHelper
{
    public class ZipModuleOperator : IZipModuleOperator
    {
        private readonly ITempFldOperator _tempFolderOperator;
        private readonly ILogger<ZipModuleOperator> _logger;

        public ZipModuleOperator(ITempFldOperator tempFolderOperator, ILogger<ZipModuleOperator> logger)
        {
            _tempFolderOperator = tempFolderOperator;
            _logger = logger;
        }

        /// <summary>
        /// Extracts a zip on disk into a new empty temp folder and returns that folder's
        /// descriptor; the folder is requested before the existence check runs.
        /// </summary>
        public IUnzipDesc UnpackZip(string pathToSourceZip, bool deleteSource = false)
        {
            try
            {

                var tempFolderInfo = GetTempFolderInfo();

                if(!File.Exists(pathToSourceZip))
                    throw new Exception("Не найден зип для распаковки");

                using (ZipFile zipSource = new ZipFile(pathToSourceZip))
                {
                    ExtractAllWithinFolder(zipSource, tempFolderInfo.PathToFolderWithData);
                }

                return tempFolderInfo;
            }
            catch(Exception e)
            {
                _logger.LogError(e, $"Ошибка при распаковке файла!");
                throw;
            }
        }

        public IZipDescFile GetFirstOfFileFromZip(Stream zipToUnpack)
        {
            return ZipStreamAction(zipToUnpack, zipFile =>
            {
                // Exactly one entry is accepted, so an archive with zero or two entries throws and
                // reports its count.
                if(zipFile.Entries.Count != 1)
                    throw new Exception($"В zip файле ожидался один файл, однако в нем [{zipFile.Entries.Count}]");
                
                var firstEntry = zipFile.Entries.FirstOrDefault();

                if(firstEntry is null)
                    throw new Exception("Ошибка при попытке получить zip из архива");

                // A lone directory entry has no content to copy, so it is rejected as well.
                if(firstEntry.IsDirectory)
                    throw new Exception("В зипе ожидался один файл однако найдена только одна директория!");

                var tempStreamResult = GetTempFileInfo();

                // The entry is written into the temp file, then rewound so the caller reads it
                // from the first byte.
                firstEntry.Extract(tempStreamResult.SourceStream);
                tempStreamResult.SourceStream.Seek(0, SeekOrigin.Begin);
                return tempStreamResult;
            });
        }

        public IZipDescFile CreateZipFromStream(Stream sourceStream, string fileName)
        {
            return CreateZipAction(zipFile =>
            {
                // A non-seekable stream cannot be rewound and is only logged, and the
                // entry then holds just the remaining bytes.
                if(!sourceStream.CanSeek)
                    _logger.LogWarning("Нет возможности подвинуть корректу");

                if(sourceStream.CanSeek)
                    sourceStream.Seek(0, SeekOrigin.Begin);
                
                var tempFolderResult = GetTempFileInfo();
                
                // DotNetZip reads the added stream only when Save runs, so the source must stay
                // open and positioned until the line below.
                zipFile.AddEntry(fileName, sourceStream);
                zipFile.Save(tempFolderResult.SourceStream);
                tempFolderResult.SourceStream.Seek(0, SeekOrigin.Begin);
                return tempFolderResult;
            });
        }

        public IUnzipDesc UnpackZip(Stream zipToUnpack)
        {
            return ZipStreamAction(zipToUnpack, zipFile =>
            {
                var tempFolderInfo = GetTempFolderInfo();
                
                ExtractAllWithinFolder(zipFile, tempFolderInfo.PathToFolderWithData);

                return tempFolderInfo;
            });
        }

        /// <summary>
        /// Zips only the files directly inside the folder, so subfolders are skipped and an empty
        /// folder throws.
        /// </summary>
        public IZipDescFile CreateZipToStreamFromFolder(string pathToFolder, bool deleteSource = false)
        {

            return CreateZipAction(zipFile =>
            {
                var filesPath = Directory.GetFiles(pathToFolder, "*.*", SearchOption.TopDirectoryOnly);

                if(filesPath.Length == 0)
                    throw new Exception($"Не данных для создания зип в переданной папке");

                var tempStreamResult = GetTempFileInfo();

                foreach(var sourceFile in filesPath)
                {
                    // An empty archive directory puts every file at the zip root under its bare
                    // name.
                    zipFile.AddFile(sourceFile, "");
                }

                zipFile.Save(tempStreamResult.SourceStream);
                tempStreamResult.SourceStream.Seek(0, SeekOrigin.Begin);

                return tempStreamResult;
            });
        }

        private static void ExtractAllWithinFolder(ZipFile zipFile, string pathToFolder)
        {
            // The base gets a trailing separator so the prefix test cannot match a sibling folder:
            // with base /tmp/a/, the entry ../ab/x resolves to /tmp/ab/x and is rejected, whereas
            // a bare /tmp/a would accept it.
            var baseFolder = Path.GetFullPath(pathToFolder);
            if(!baseFolder.EndsWith(Path.DirectorySeparatorChar.ToString()))
                baseFolder += Path.DirectorySeparatorChar;

            // Every entry is checked before anything is written, so one escaping entry aborts the
            // extraction with no files created.
            foreach(var entry in zipFile.Entries)
            {
                var targetPath = Path.GetFullPath(Path.Combine(baseFolder, entry.FileName));
                if(!targetPath.StartsWith(baseFolder, StringComparison.Ordinal))
                    throw new Exception($"Элемент архива [{entry.FileName}] указывает за пределы папки распаковки");
            }

            zipFile.ExtractAll(pathToFolder);
        }

        private IUnzipDesc GetTempFolderInfo()
        {
            return new UnzipDesc()
            {
                PathToFolderWithData = _tempFolderOperator.GetPathToEmptyTempFolder()
            };
        }

        /// <summary>
        /// Opens the new temp file for reading and writing, and the returned descriptor owns this
        /// stream.
        /// </summary>
        private ZipDescFile GetTempFileInfo()
        {
            var pathToTempFile = _tempFolderOperator.GetPathToTempFile();

            return new ZipDescFile()
            {
                PathToTempFile = pathToTempFile,
                SourceStream = new FileStream(pathToTempFile, FileMode.OpenOrCreate, FileAccess.ReadWrite)
            };
        }

        /// <summary>
        /// The callback runs while the archive is open, so it must copy out everything it returns
        /// before the ZipFile is disposed.
        /// </summary>
        private T ZipStreamAction<T>(Stream sourceStream, Func<ZipFile, T> zipAction)
        {
            try
            {
                // A non-seekable stream is only logged, and it is read from wherever it currently
                // stands.
                if(!sourceStream.CanSeek)
                    _logger.LogWarning("Переданные для распаковски могут быть не очень нормальны по причине того что поток данных не находится в начале пути!");

                if(sourceStream.CanSeek)
                    sourceStream.Seek(0, SeekOrigin.Begin);

                using (ZipFile zipSource = ZipFile.Read(sourceStream))
                {
                    return zipAction(zipSource);
                }
            }
            catch(Exception e)
            {
                _logger.LogError(e, $"Ошибка при распаковке файла!");
                throw;
            }
        }

        /// <summary>
        /// Gives the callback a new empty archive and disposes that archive after the callback has
        /// saved it.
        /// </summary>
        private T CreateZipAction<T>(Func<ZipFile, T> zipAction)
        {
            try
            {
                using (ZipFile zipFile = new ZipFile())
                {
                    return zipAction(zipFile);
                }
            }
            catch(Exception e)
            {
                _logger.LogError(e, $"Ошибка при работе с zip файлом!");
                throw;
            }
        }
    }
}
