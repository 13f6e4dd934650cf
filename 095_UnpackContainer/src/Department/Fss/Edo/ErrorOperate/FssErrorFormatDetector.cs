/*
 * Supplies fixed format answers for the FSS error flow. Each method ignores its arguments and
 * returns one constant, so every document of this flow is reported as unencrypted, with unknown
 * signature and internal crypto types, and with zip content type irrelevant.
 */
namespace UnpackContainer.Department.Fss.Edo.ErrorOperate
{
    using CommonModule.Interfaces.CalcInfo;
    using CommonModule.Interfaces.Config.Enum;
    using CommonModule.Interfaces.PackageDesc.Common;
    using CommonModule.Reglament.Department.Fss;
    using Common.Interfaces.Enums;

    /// <summary>
    /// класс с методами для определения формата документа
    /// </summary>
    public class FssErrorFormatDetector : IFormatDetector<FssDocFlowType>
    {
        /// <inheritdoc cref="IFormatDetector.DetectEncryptFormat(ITypeOf, ITypeOf)"/>
        public EncryptFormat DetectEncryptFormat(ITypeOf transType, ITypeOf docType)
        {
            // Returns None whatever transaction and document types are passed.
            return EncryptFormat.None;
        }

        /// <inheritdoc cref="IFormatDetector.DetectSignType(ITypeOf, ITypeOf)"/>
        public SignFormat DetectSignType(ITypeOf transType, ITypeOf docType)
        {
            return SignFormat.Unknown;
        }

        /// <inheritdoc cref="IFormatDetector.DetectZipContentType(ITypeOf, ITypeOf)"/>
        public ZipContentType DetectZipContentType(ITypeOf transType, ITypeOf docType)
        {
            // Returns Irrelevant for every pair of transaction and document types.
            return ZipContentType.Irrelevant;
        }

        /// <inheritdoc cref="IFormatDetector.DetectInternalCryptoType(ITypeOf)"/>
        public TypeOfInternalCryptoOperation DetectInternalCryptoType(ITypeOf transType)
        {
            return TypeOfInternalCryptoOperation.Unknown;
        }

        /// <inheritdoc cref="IFormatDetector.TypeOfEdo"/>
        public FssDocFlowType TypeOfEdo => FssDocFlowType.FSSErr;
    }
}
