/*
 * Unpacks zip archives from a path or a stream into fresh temporary folders, extracts the single
 * file of a one-entry archive, and builds archives from a stream or from a folder's top-level
 * files, using Ionic.Zip. Each result is a model object that owns a temporary file or folder and
 * removes it when disposed. Stream reading goes through ZipStreamAction and archive creation
 * through CreateZipAction. Each runs the given delegate while the ZipFile is open, then logs and
 * rethrows failures. Every extraction into a folder first passes ExtractAllToFolder, which rejects
 * entries that resolve outside that folder.
 */
using System;
using System.IO;
using System.Linq;
using Common.Interfaces.Support;
using Helper.Module.Interfaces;
using Helper.Module.Interfaces.Support;
using Helper.Zip.Model;
using Ionic.Zip;
using Logger.Interfaces;
using TempFldOperator.Interfaces;

namespace Helper.Zip
{
    /// <inheritdoc />
    public class ZipModuleOperator: IZipModuleOperator
    {
        private readonly ITempFldOperator _tempFolderOperator;
        private readonly ILogger<ZipModuleOperator> _logger;

        /// <inheritdoc cref="IZipModuleOperator" />
        public ZipModuleOperator(ITempFldOperator tempFolderOperator, ILogger<ZipModuleOperator> logger)
            => (_tempFolderOperator, _logger) = (tempFolderOperator, logger);


        /// <inheritdoc />
        public IUnzipDesc UnpackZip(string pathToSourceZip, bool deleteSource = false)
        {
            try
            {
                var tempFolderInfo = this.GetTempFolderInfo();

                if (!File.Exists(pathToSourceZip))
                {
                    throw new Exception("Не найден зип для распаковки");
                }

                // The ZipFile is disposed when the method exits, after extraction, so only the
                // folder description outlives it.
                using var zipFile = new ZipFile(pathToSourceZip);
                
                ExtractAllToFolder(zipFile, tempFolderInfo.PathToFolderWithData);
                
                return tempFolderInfo;
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Ошибка при распаковке файла!");
                throw;
            }
        }
        
        /// <inheritdoc />
        public IZipDescFile GetFirstOfFileFromZip(Stream zipToUnpack)
        {
            return ZipStreamAction(zipToUnpack, zipFile =>
            {
                // Exactly one entry is required: an empty archive or one with two entries throws.
                if (zipFile.Entries.Count != 1)
                {
                    throw new Exception($"В zip файле ожидался один файл, однако в нем [{zipFile.Entries.Count}]");
                }

                var entity = zipFile.Entries.FirstOrDefault();

                if (entity == null)
                {
                    throw new Exception("Ошибка при попытке получить zip из архива");
                }

                // An archive whose only entry is a directory is rejected, since there is no file
                // content to extract.
                if (entity.IsDirectory)
                {
                    throw new Exception("В зипе ожидался один файл однако найдена только одна директория!");
                }
                
                var result = this.GetTempFileInfo();
                
                // The entry is written into the temp file stream, which is returned with its
                // position after the written data.
                entity.Extract(result.SourceStream);
                
                return result;
            });
        }

        /// <inheritdoc />
        public IZipDescFile CreateZipFromStream(Stream sourceStream, string fileName)
        {
            return CreateZipAction(zipFile =>
                             {
                                 // A non-seekable stream that is not at 0 gets only its remaining
                                 // bytes archived. Its position cannot be read, so a warning is logged.
                                 if (sourceStream.CanSeek == false)
                                 {
                                     _logger.LogWarn($"Нет возможности подвинуть корректу");
                                 }
                                 
                                 if (sourceStream.CanSeek) { sourceStream.Seek(0, SeekOrigin.Begin); }
                                 
                                 var result = this.GetTempFileInfo();
                                 
                                 // The entry reads sourceStream while Save runs, so the stream
                                 // must still be open at that point.
                                 zipFile.AddEntry(fileName, sourceStream);
                                 // Save must happen inside this delegate, because CreateZipAction
                                 // disposes the ZipFile once the delegate returns.
                                 zipFile.Save(result.SourceStream);
                                 
                                 return result;
                             });
        }

        /// <inheritdoc />
        public IUnzipDesc UnpackZip(Stream zipToUnpack)
        {
            return ZipStreamAction(zipToUnpack, zipFile =>
            {
                var result = this.GetTempFolderInfo();
                
                ExtractAllToFolder(zipFile, result.PathToFolderWithData);
                
                return result;
            });
        }

        /// <inheritdoc />
        public IZipDescFile CreateZipToStreamFromFolder(string pathToFolder, bool deleteSource = false)
        {
            return CreateZipAction(zipFile =>
                             {
                                 // Only top-level files are taken: for a folder holding a.txt and
                                 // sub/b.txt, the archive gets only a.txt.
                                 var files = Directory.GetFiles(pathToFolder, "*.*", SearchOption.TopDirectoryOnly);

                                 if (files.Length == 0)
                                 {
                                     throw new Exception("Не данных для создания зип в переданной папке");
                                 }

                                 var result = this.GetTempFileInfo();

                                 // An empty directory path in the archive puts each file at the
                                 // archive root.
                                 foreach (var file in files) { zipFile.AddFile(file, String.Empty); }

                                 zipFile.Save(result.SourceStream);
                                 return result;
                             });
        }
        
        /// <summary>
        /// Each call gets a new empty temp folder, which the returned UnzipDesc deletes on
        /// disposal.
        /// </summary>
        private IUnzipDesc GetTempFolderInfo() => new UnzipDesc() {PathToFolderWithData = _tempFolderOperator.GetPathToEmptyTempFolder()};

        /// <summary>
        /// Validates every entry before anything is written, so one bad entry aborts the whole
        /// extraction with no files created.
        /// </summary>
        private static void ExtractAllToFolder(ZipFile zipFile, string pathToFolder)
        {
            var baseFolder = Path.GetFullPath(pathToFolder);
            var separator = Path.DirectorySeparatorChar.ToString();
            // The trailing separator stops a sibling folder from passing: with base /tmp/x, the
            // path /tmp/xy/f does not start with /tmp/x/.
            var basePrefix = baseFolder.EndsWith(separator) ? baseFolder : baseFolder + separator;

            foreach (var entry in zipFile.Entries)
            {
                // For an entry named ../y.txt under base /tmp/x, this resolves to /tmp/y.txt,
                // which fails the prefix check and throws.
                var targetPath = Path.GetFullPath(Path.Combine(baseFolder, entry.FileName));

                if (!targetPath.StartsWith(basePrefix, StringComparison.OrdinalIgnoreCase)
                    && !string.Equals(targetPath, baseFolder, StringComparison.OrdinalIgnoreCase))
                {
                    throw new Exception($"Путь элемента архива [{entry.FileName}] выходит за пределы папки распаковки");
                }
            }

            zipFile.ExtractAll(pathToFolder);
        }

        /// <summary>
        /// Opens the temp file for reading and writing; the returned ZipDescFile owns the stream
        /// and closes it on disposal.
        /// </summary>
        private ZipDescFile GetTempFileInfo()
        {
            var pathToTempFile = _tempFolderOperator.GetPathToTempFile();
            var fileStream = new FileStream(pathToTempFile, FileMode.OpenOrCreate, FileAccess.ReadWrite);

            return new ZipDescFile() {PathToTempFile = pathToTempFile, SourceStream = fileStream};
        }

        private T ZipStreamAction<T>(Stream sourceStream, Func<ZipFile, T> zipAction)
        {
            try
            {
                // A non-seekable stream is read from its current position, which cannot be read,
                // so a warning is logged.
                if (sourceStream.CanSeek == false)
                {
                    _logger.LogWarn("Переданные для распаковски могут быть не очень нормальны по причине того что поток данных не находится в начале пути!");
                }
                
                if (sourceStream.CanSeek) { sourceStream.Seek(0, SeekOrigin.Begin); }
                
                // The ZipFile is disposed as soon as the delegate returns, so delegates must
                // finish all entry work inside it.
                using (var zipFile = ZipFile.Read(sourceStream))
                {
                   return zipAction(zipFile);
                }
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Ошибка при распаковке файла!");
                throw;
            }
        }
        
        private T CreateZipAction<T>(Func<ZipFile, T> zipAction)
        {
            try
            {
                // A new empty archive; the delegate adds entries and saves it before it is
                // disposed here.
                using var zipFile = new ZipFile();

                return zipAction(zipFile);
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Ошибка при работе с zip файлом!");
                throw;
            }
        }
    }
}
