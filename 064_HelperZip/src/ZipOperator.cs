/*
 * Builds, reads, fills and closes zip archives that are backed by a temporary file instead of
 * memory. Each archive is opened in update mode over that file with the stream left open, and both
 * objects travel together in one source info object. A caller first creates the source, either
 * empty or as a copy of given bytes or a stream, then reads or adds entries through it. Last, one
 * of the close methods disposes the archive so its contents are written to the file, then hands
 * over the file stream or disposes it.
 */
using Helper.Static.Common.Serialization;
using Helper.Static.Common.Stream;
using Helper.Interfaces.Exc;
using Helper.Interfaces.Zip;
using Helper.Interfaces.Zip.Support;
using Helper.Zip.Model;
using System;
using System.IO;
using System.IO.Compression;
using System.Text.Json;
using System.Threading.Tasks;

namespace Helper.Zip
{
    public class ZipOperator : IZipOperator
    {
        #region Create

        /// <summary>
        /// The archive keeps the temporary file stream open when it is disposed, so the close
        /// methods must dispose the stream themselves.
        /// </summary>
        public IZipIArchiveSourceInfo CreateZip()
        {
            var modelStream = new TxFileStream(
                Path.GetTempFileName(),
                FileMode.OpenOrCreate,
                FileAccess.ReadWrite);

            return new ZipIArchiveSourceInfo
            {
                ZipArchiveSavedStream = modelStream,
                ZipArchiveInfo = new ZipArchive(modelStream, ZipArchiveMode.Update, true)
            };
        }

        /// <summary>
        /// The memory stream is disposed on return, which is harmless because the called overload
        /// copies its bytes into a temporary file.
        /// </summary>
        public IZipIArchiveSourceInfo CreateZip(byte[] zipInfo)
        {
            using var zipStream = new MemoryStream(zipInfo);
            zipStream.SeekToBeginIfCan();
            return CreateZip(zipStream);
        }

        public IZipIArchiveSourceInfo CreateZip(System.IO.Stream zipInfo)
        {
            // An empty source, such as a zero-length byte array, is rejected before any temporary
            // file is created.
            if (zipInfo.Length == 0)
            {
                var exc = new Exception("Переданные данные пусты!");
                throw exc;
            }

            var modelStream = new TxFileStream(
                Path.GetTempFileName(),
                FileMode.OpenOrCreate,
                FileAccess.ReadWrite);

            // Rewinding first makes the copy take the whole source, not just the part after its
            // current position.
            zipInfo.SeekToBeginIfCan();

            zipInfo.CopyTo(modelStream);

            // Rewinds the caller's stream again so it is left at its start after the copy.
            zipInfo.SeekToBeginIfCan();

            // The archive reads its central directory from the file, so the copy must be rewound
            // before it is opened.
            modelStream.SeekToBeginIfCan();
            return new ZipIArchiveSourceInfo
            {
                ZipArchiveSavedStream = modelStream,
                ZipArchiveInfo = new ZipArchive(modelStream, ZipArchiveMode.Update, true)
            };
        }

        #endregion;

        #region Get

        /// <summary>
        /// On success the caller owns the returned temporary stream, already rewound to its start;
        /// on any failure it is disposed before the exception is passed on.
        /// </summary>
        public async Task<TxFileStream> GetStreamFromZip(IZipIArchiveSourceInfo sourceOfZip, string entryName)
        {
            var result = new TxFileStream(
                Path.GetTempFileName(),
                FileMode.OpenOrCreate,
                FileAccess.ReadWrite);
            try
            {
                await GetDataInStreamFromZip(sourceOfZip.ZipArchiveInfo, entryName, result);
                result.SeekToBeginIfCan();
                return result;
            }
            catch
            {
                await result.DisposeAsync();
                throw;
            }
        }

        /// <summary>
        /// An entry that exists but has no content yields an empty array.
        /// </summary>
        public async Task<byte[]?> GetBytesFromZip(IZipIArchiveSourceInfo sourceOfZip, string entryName)
        {

            await using var tempMem = new MemoryStream();
            await GetDataInStreamFromZip(sourceOfZip.ZipArchiveInfo, entryName, tempMem);

            return tempMem.ToArray();
        }

        public async Task<TValue?> ReadJsonFromZip<TValue>(IZipIArchiveSourceInfo sourceOfZip, string entryName) where TValue : class
        {
            var entry = GetZipArchiveEntry(sourceOfZip.ZipArchiveInfo, entryName);

            await using Stream entryStream = entry.Open();
            var jsonValue = await JsonSerializerHelper.JsonDeserialize<TValue>(entryStream,
                new JsonSerializerOptions()
                {
                    Converters = { new CategoryJsonConverter() },
                });

            return jsonValue;
        }

        #endregion;

        #region Set

        /// <summary>
        /// Writes the value as JSON into a newly created entry; the entry stream is closed when the
        /// method returns, which completes that entry.
        /// </summary>
        public async Task AddFileFromValue<TValue>(IZipIArchiveSourceInfo sourceOfZip, TValue typeOfDataToSend, string entryName) where TValue : class
        {
            var entry = sourceOfZip.ZipArchiveInfo.CreateEntry(entryName);
            await using Stream entryStream = entry.Open();

            await JsonSerializerHelper.JsonSerialize(entryStream, typeOfDataToSend);
        }

        public async Task AddToZip(
            IZipIArchiveSourceInfo sourceOfZip,
            string pathToFile,
            string? nameOfEntry = null)
        {
            // A null or empty name falls back to the file's own name, so a path such as
            // "/data/report.csv" becomes the entry "report.csv".
            string nameOfZipEntry = nameOfEntry;

            if (string.IsNullOrEmpty(nameOfZipEntry))
            {
                nameOfZipEntry = Path.GetFileName(pathToFile);
            }

            await using FileStream sourceFilStream = new System.IO.FileStream(pathToFile,
                FileMode.Open,
                FileAccess.Read);

            await AddToZip(sourceOfZip, sourceFilStream, nameOfZipEntry);
        }

        public async Task AddToZip(
            IZipIArchiveSourceInfo sourceOfZip,
            System.IO.Stream dataToAdd,
            string nameOfEntry)
        {
            var zipArchiveEntry = sourceOfZip.ZipArchiveInfo.CreateEntry(nameOfEntry);
            await using Stream entryStream = zipArchiveEntry.Open();

            await dataToAdd.CopyToAsync(entryStream);
        }
        #endregion;

        #region Close

        /// <summary>
        /// A null source returns silently, and a missing saved stream skips the callback. The
        /// archive is disposed first so the callback receives the file with the finished archive
        /// written into it. Any failure comes back as a general exception whose message contains
        /// the original exception text.
        /// </summary>
        public void CloseZip(IZipIArchiveSourceInfo sourceOfZip, Action<System.IO.Stream> createdArchive)
        {
            try
            {
                if (sourceOfZip is null)
                {
                    return;
                }

                sourceOfZip.ZipArchiveInfo?.Dispose();

                if (sourceOfZip.ZipArchiveSavedStream is null)
                {
                    return;
                }

                createdArchive(sourceOfZip.ZipArchiveSavedStream);

                sourceOfZip.ZipArchiveSavedStream.Dispose();
            }
            catch (Exception exc)
            {
                throw new Exception(string.Format("Ошибка при закрытии архива [{0}]", exc));
            }
        }

        public void CloseZip(IZipIArchiveSourceInfo sourceOfZip)
        {
            if (sourceOfZip is null)
            {
                return;
            }

            // Order matters: the archive writes its final data into the stream on dispose, so it
            // must be disposed while the stream is still open.
            sourceOfZip.ZipArchiveInfo?.Dispose();
            sourceOfZip.ZipArchiveSavedStream?.Dispose();
        }

        /// <summary>
        /// Disposing the archive writes it into the temporary file stream, which stays open and is
        /// returned for the caller to read and dispose.
        /// </summary>
        public TxFileStream CloseZipWithReturn(IZipIArchiveSourceInfo sourceOfZip)
        {
            if (sourceOfZip is null)
            {
                throw new ArgumentException("sourceOfZip");
            }

            sourceOfZip.ZipArchiveInfo?.Dispose();

            return sourceOfZip.ZipArchiveSavedStream;
        }

        #endregion;

        #region privateMethods  

        private async Task GetDataInStreamFromZip(ZipArchive zipArchive, string entryName, Stream destenyStream)
        {
            ZipArchiveEntry entry = GetZipArchiveEntry(zipArchive, entryName);
            await using var entryStream = entry.Open();
            await entryStream.CopyToAsync(destenyStream);
        }

        private ZipArchiveEntry GetZipArchiveEntry(ZipArchive zipInfo, string entryName)
        {
            var isEntryExists = false;
            // Matches on the entry's file name without its folder part, comparing
            // case-sensitively.
            foreach (var item in zipInfo.Entries)
            {
                if (item.Name.Equals(entryName))
                {
                    isEntryExists = true;
                }
            }

            if (!isEntryExists)
            {
                throw new EntityNotFoundException(entryName);
            }

            // The lookup by full name can still fail after the scan: an entry "docs/a.json" passes
            // the scan for "a.json", but no entry has the full name "a.json", so this check
            // throws.
            var entry = zipInfo.GetEntry(entryName);

            if (entry is null)
            {
                throw new EntityNotFoundException(entryName);
            }

            return entry;
        }
        #endregion;
    }
}
