using System.IO;

namespace Services.Shared.Models
{
    /// <summary>
    /// Содержимое документа транзакции с именем файла
    /// </summary>
    public class TransactionFileInfo
    {
        public TransactionFileInfo(Stream stream, string fileName)
        {
            Stream = stream;
            FileName = fileName;
        }

        public Stream Stream { get; }

        public string FileName { get; }
    }
}
