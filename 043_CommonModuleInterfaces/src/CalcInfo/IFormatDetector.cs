/*
 * Contract that decides, from the transaction and document types, how a document is encrypted,
 * signed and compressed, and which internal crypto step applies; it also exposes its edo type.
 */
using Common.Interfaces.Enums;
using CommonModule.Interfaces.Config.Enum;
using CommonModule.Interfaces.PackageDesc.Common;
using System;

namespace CommonModule.Interfaces.CalcInfo
{
    public interface IFormatDetector<out T> where T : Enum
    {

        EncryptFormat DetectEncryptFormat(ITypeOf transType, ITypeOf docType);
        SignFormat DetectSignType(ITypeOf transType, ITypeOf docType);
        ZipContentType DetectZipContentType(ITypeOf transType, ITypeOf docType);
        /// <summary>
        /// Takes only the transaction type, unlike the three detectors above.
        /// </summary>
        TypeOfInternalCryptoOperation DetectInternalCryptoType(ITypeOf transType);

        T TypeOfEdo { get; }
    }
}
