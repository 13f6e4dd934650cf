/*
 * The fixed properties of one document type: its content type, whether it is compressed or
 * encrypted, its sign and compression formats, and its original file name.
 */
using Common.Interfaces.Enums;

namespace TransactionBuilder.Interfaces.Dto.AppendData
{
    /// <summary>
    /// Постоянные свойства документа одного типа.
    /// </summary>
    public interface IBaseDataForDoc<TDocType>
    {
        TDocType TypeForOperate { get; }

        string ContentType { get; }

        bool ToCompress { get; }

        bool ToEncrypt { get; }

        SignFormat SignFormat { get; }

        ZipContentType CompressFormat { get; }

        string OriginalFileName { get; }
    }
}
