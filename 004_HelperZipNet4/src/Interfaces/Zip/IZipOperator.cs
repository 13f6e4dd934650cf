// The module-system twin of 177_HelperInterfaces: the same names in the synchronous DotNetZip form that this part implements.
using System;
using System.IO;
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

        TxFileStream GetStreamFromZip(IZipIArchiveSourceInfo sourceOfZip, string entryName);

        byte[] GetBytesFromZip(IZipIArchiveSourceInfo sourceOfZip, string entryName);

        TValue ReadJsonFromZip<TValue>(IZipIArchiveSourceInfo sourceOfZip, string entryName) where TValue : class;

        void AddFileFromValue<TValue>(IZipIArchiveSourceInfo sourceOfZip, TValue typeOfDataToSend, string entryName) where TValue : class;

        void AddToZip(IZipIArchiveSourceInfo sourceOfZip, string pathToFile, string nameOfEntry = null);

        void AddToZip(IZipIArchiveSourceInfo sourceOfZip, Stream dataToAdd, string nameOfEntry, bool needClose = true);

        void CloseZip(IZipIArchiveSourceInfo sourceOfZip, Action<Stream> createdArchive);

        void CloseZip(IZipIArchiveSourceInfo sourceOfZip);

        TxFileStream CloseZipWithReturn(IZipIArchiveSourceInfo sourceOfZip);
    }
}
