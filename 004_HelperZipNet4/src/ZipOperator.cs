/*
 * Builds, reads and finishes ZIP archives with DotNetZip, keeping each archive's state in the
 * IZipIArchiveSourceInfo returned by a CreateZip overload. An existing archive is first copied to
 * a temp file from the injected temp-folder operator and read from there. Entries are then read
 * out, or added from JSON values, files or streams. Streams added as entries are held until a
 * CloseZip method runs, because DotNetZip reads their content only on save. Every close variant
 * disposes the ZipFile and those held streams, and two of them save first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Helper.Interfaces.Exc;
using Helper.Interfaces.Zip;
using Helper.Interfaces.Zip.Support;
using Helper.Static.Common.Serialization;
using Helper.Static.Common.Stream;
using Helper.Zip.Net4.Model;
using Ionic.Crc;
using Ionic.Zip;
using TempFldOperator.Interfaces;

namespace Helper.Zip.Net4
{
    public class ZipOperator : IZipOperator
    {
        private readonly ITempFldOperator _tempFldOperator;

        public ZipOperator(ITempFldOperator tempFldOperator)
        {
            _tempFldOperator = tempFldOperator;
        }

        #region CreateZip

        public IZipIArchiveSourceInfo CreateZip()
        {
            // There is no saved stream yet, so the closing methods that save will create a temp
            // file. UTF-8 is used for every entry name, not only for names that need it.
            IZipIArchiveSourceInfo newZip = new ZipIArchiveSourceInfo
            {
                ZipArchiveSavedStream = null,
                ZipArchiveInfo = new ZipFile
                {
                    AlternateEncodingUsage = ZipOption.Always,
                    AlternateEncoding = Encoding.UTF8
                },
                StreamToDispose = new List<IDisposable>()
            };
            return newZip;
        }
        public IZipIArchiveSourceInfo CreateZip(byte[] zipInfo)
        {
            // The temp stream is kept open as ZipArchiveSavedStream because the ZipFile read from
            // it pulls entry data from it later. It is rewound so that Read starts at the
            // archive's first byte.
            TxFileStream stream = new TxFileStream(file: _tempFldOperator.GetPathToTempFile(), mode: FileMode.OpenOrCreate, access: FileAccess.ReadWrite);
            stream.Write(buffer: zipInfo, offset: 0, count: zipInfo.Length);
            stream.SeekToBeginIfCan();
            IZipIArchiveSourceInfo newZip = new ZipIArchiveSourceInfo
            {
                ZipArchiveInfo = ZipFile.Read(zipStream: stream),
                ZipArchiveSavedStream = stream,
                StreamToDispose = new List<IDisposable>()
            };
            return newZip;
        }
        public IZipIArchiveSourceInfo CreateZip(Stream zipInfo)
        {
            TxFileStream stream = new TxFileStream(file: _tempFldOperator.GetPathToTempFile(), mode: FileMode.OpenOrCreate, access: FileAccess.ReadWrite);
            // Copying starts at zipInfo's current position, so a caller who wants the whole input
            // must rewind it first.
            zipInfo.CopyTo(destination: stream);
            stream.SeekToBeginIfCan();
            IZipIArchiveSourceInfo newZip = new ZipIArchiveSourceInfo
            {
                ZipArchiveInfo = ZipFile.Read(zipStream: stream),
                ZipArchiveSavedStream = stream,
                StreamToDispose = new List<IDisposable>()
            };
            return newZip;
        }

        #endregion
        #region GetFromZip

        #region GetStreamFromZip

        /// <returns> file stream with TxFile type</returns>
        /// <exception cref="EntityNotFoundException">with name of stream</exception>
        public TxFileStream GetStreamFromZip(IZipIArchiveSourceInfo sourceOfZip, string entryName)
        {
            ZipEntry entryInfo = GetZipEntry(sourceOfZip, entryName);
            // Each call extracts into a new temp file, which the caller then owns and must
            // dispose.
            TxFileStream tempFile = GetTempFileInfo();
            entryInfo.Extract(stream: tempFile);

            return tempFile;
        }

        #endregion
        #region GetBytesFromZip

        /// <exception cref="EntityNotFoundException">with name of the entry</exception>
        public byte[] GetBytesFromZip(IZipIArchiveSourceInfo sourceOfZip, string entryName)
        {
            ZipEntry entryInfo = GetZipEntry(sourceOfZip, entryName);
            // The entry is decompressed as it is read, and the reader is disposed once the full
            // content has been copied out.
            using (CrcCalculatorStream result = entryInfo.OpenReader())
            {
                var bytesResult = result.GetBytesFromStream();

                return bytesResult;
            }
        }

        #endregion
        #region ReadJsonToEnumFromZip

        public TValue ReadJsonFromZip<TValue>(IZipIArchiveSourceInfo sourceOfZip, string entryName)
            where TValue : class
        {
            using (CrcCalculatorStream stream = GetZipEntry(sourceOfZip, entryName).OpenReader())
            {
                // The whole entry is read as text before deserializing. A missing entry throws
                // EntityNotFoundException before any read.
                return JsonSerializerHelper.JsonDeserialize<TValue>(new StreamReader(stream).ReadToEnd());
            }
        }

        #endregion

        #endregion

        #region AddToZip

        #region AddFileFromValueToZip

        public void AddFileFromValue<TValue>(IZipIArchiveSourceInfo sourceOfZip, TValue typeOfDataToSend, string entryName)
        where TValue : class
        {
            sourceOfZip.ZipArchiveInfo.AddEntry(entryName: entryName,
                content: JsonSerializerHelper.JsonSerialize(typeOfDataToSend, false),
            encoding: Encoding.UTF8);
        }
        
        #endregion

        #region AddToZipFromFile

        public void AddToZip(IZipIArchiveSourceInfo sourceOfZip, string pathToFile, string nameOfEntry = null)
        {
            string fileEntry = nameOfEntry;
            // Example: pathToFile "C:\data\report.txt" with no entry name gives the entry
            // "report.txt".
            if (string.IsNullOrEmpty(nameOfEntry))
            {
                fileEntry = Path.GetFileName(pathToFile);
            }

            // The file stays open after this method returns. It is passed on with needClose true,
            // so only a later CloseZip call closes it.
            Stream streamToRead = new FileStream(path: pathToFile,
            mode: FileMode.Open,
            access: FileAccess.Read);
            AddToZip(sourceOfZip, streamToRead, fileEntry);
        }

        #endregion
        #region AddToZipFromStream

        public void AddToZip(IZipIArchiveSourceInfo sourceOfZip, Stream dataToAdd, string nameOfEntry, bool needClose = true)
        {
            // Only a reference to the stream is stored and its content is read when the archive is
            // saved, so the stream must stay open until then.
            sourceOfZip.ZipArchiveInfo.AddEntry(nameOfEntry, dataToAdd);
            // With needClose false, the caller keeps ownership and must dispose the stream after
            // the archive is closed.
            if(needClose)
                sourceOfZip.StreamToDispose.Add(dataToAdd);
        }

        #endregion

        #endregion

        #region CloseZip

        public void CloseZip(IZipIArchiveSourceInfo sourceOfZip, Action<Stream> createdArchive)
        {
            // An archive from the parameterless CreateZip has no stream yet, so a temp file is
            // created. An archive that was read is saved into the temp stream it was read from.
            if (sourceOfZip.ZipArchiveSavedStream == null)
            {
                sourceOfZip.ZipArchiveSavedStream = new TxFileStream(file: _tempFldOperator.GetPathToTempFile(), mode: FileMode.OpenOrCreate, access: FileAccess.ReadWrite);
            }
            // Save must run before the ZipFile and the added streams are disposed, because saving
            // reads their content.
            sourceOfZip.ZipArchiveInfo.Save(outputStream: sourceOfZip.ZipArchiveSavedStream);
            sourceOfZip.ZipArchiveInfo.Dispose();
            CloseZipPartInternal(sourceOfZip);

            // The callback sees the saved archive while it is still open. The stream is disposed
            // as soon as the callback returns, so the callback must not keep it.
            createdArchive(obj: sourceOfZip.ZipArchiveSavedStream);
            sourceOfZip.ZipArchiveSavedStream.Dispose();
        }

        public void CloseZip(IZipIArchiveSourceInfo sourceOfZip)
        {
            // The archive is discarded without saving. The null checks let this run when those
            // parts were never set.
            sourceOfZip.ZipArchiveInfo?.Dispose();
            CloseZipPartInternal(sourceOfZip);

            sourceOfZip.ZipArchiveSavedStream?.Dispose();
        }

        public TxFileStream CloseZipWithReturn(IZipIArchiveSourceInfo sourceOfZip)
        {
            if (sourceOfZip.ZipArchiveSavedStream == null)
            {
                sourceOfZip.ZipArchiveSavedStream = new TxFileStream(file: _tempFldOperator.GetPathToTempFile(), mode: FileMode.OpenOrCreate, access: FileAccess.ReadWrite);
            }

            sourceOfZip.ZipArchiveInfo.Save(outputStream: sourceOfZip.ZipArchiveSavedStream);
            sourceOfZip.ZipArchiveInfo.Dispose();
            CloseZipPartInternal(sourceOfZip);

            // Unlike the callback variant, this returns the stream undisposed, and the caller owns
            // it.
            return sourceOfZip.ZipArchiveSavedStream;
        }

        #endregion

        #region normal (not async)

        private ZipEntry GetZipEntry(IZipIArchiveSourceInfo sourceOfZip, string entryName)
        {
            // Entry names must match exactly, including case, and the first match is used.
            ZipEntry curentEntry = sourceOfZip.ZipArchiveInfo.Entries.FirstOrDefault(q => q.FileName.Equals(entryName));
            if (curentEntry == null)
            {
                throw new EntityNotFoundException(entryName);
            }

            return curentEntry;
        }

        private TxFileStream GetTempFileInfo()
        {
            TxFileStream res = new TxFileStream(file: _tempFldOperator.GetPathToTempFile(),
                mode: FileMode.OpenOrCreate,
                access: FileAccess.ReadWrite);
            return res;
        }
        #region Close Some parts

        private void CloseZipPartInternal(IZipIArchiveSourceInfo sourceOfZip)
        {
            try
            {
                // An exception from any Dispose ends the loop and is discarded, so the CloseZip
                // methods still finish their remaining steps.
                foreach (var dataToDisp in sourceOfZip.StreamToDispose)
                {
                    dataToDisp.Dispose();
                }
            }
            catch (Exception)
            {

            }
        }

        #endregion

        #endregion
    }
}
