/*
 * Contract for zip archives held in an IZipIArchiveSourceInfo: a CreateZip overload opens an empty
 * archive or one built from bytes or a stream, entries are added or read by name, and one of the
 * CloseZip methods finishes the archive.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Helper.Interfaces.Zip.Support;

namespace Helper.Interfaces.Zip
{
    /// <summary>
    /// Создание, чтение и закрытие zip архивов во временных файлах.
    /// </summary>
    public interface IZipOperator
    {
        IZipIArchiveSourceInfo CreateZip();

        IZipIArchiveSourceInfo CreateZip(byte[] zipInfo);

        IZipIArchiveSourceInfo CreateZip(Stream zipInfo);

        Task<TxFileStream> GetStreamFromZip(IZipIArchiveSourceInfo sourceOfZip, string entryName);

        /// <summary>
        /// The nullable byte and JSON results allow a missing entry to come back as null.
        /// </summary>
        Task<byte[]?> GetBytesFromZip(IZipIArchiveSourceInfo sourceOfZip, string entryName);

        Task<TValue?> ReadJsonFromZip<TValue>(IZipIArchiveSourceInfo sourceOfZip, string entryName) where TValue : class;

        Task AddFileFromValue<TValue>(IZipIArchiveSourceInfo sourceOfZip, TValue typeOfDataToSend, string entryName) where TValue : class;

        Task AddToZip(IZipIArchiveSourceInfo sourceOfZip, string pathToFile, string? nameOfEntry = null);

        Task AddToZip(IZipIArchiveSourceInfo sourceOfZip, Stream dataToAdd, string nameOfEntry);

        void CloseZip(IZipIArchiveSourceInfo sourceOfZip, Action<Stream> createdArchive);

        void CloseZip(IZipIArchiveSourceInfo sourceOfZip);

        /// <summary>
        /// Unlike the two void CloseZip overloads, this one returns the archive's TxFileStream to
        /// the caller.
        /// </summary>
        TxFileStream CloseZipWithReturn(IZipIArchiveSourceInfo sourceOfZip);
    }
}
