/*
 * Tells the unpacking pipeline how each FSS notification transaction is packed: no outer
 * encryption, no internal crypto step, and a CAdES signature, plus a raw signature for
 * ConfResultRead.
 */
namespace UnpackContainer.Department.Fss.Edo.NotifyFss {
    using Common.Interfaces.Enums;
    using CommonModule.Interfaces.CalcInfo;
    using CommonModule.Interfaces.Config.Enum;
    using CommonModule.Interfaces.PackageDesc.Common;
    using CommonModule.Reglament.Department.Fss;
    using CommonModule.Reglament.Department.Fss.Edo.NotifyFss;

    public class NotifyFssFormatDetector : IFormatDetector<FssDocFlowType> {
        public EncryptFormat DetectEncryptFormat(ITypeOf transType, ITypeOf docType)
            => EncryptFormat.NoEncrypt;

        public SignFormat DetectSignType(ITypeOf transType, ITypeOf docType) {
            // Only the confirmation-of-result-read transaction reports both a CAdES and a raw
            // signature, and docType is not consulted.
            if (transType.TypeInCode == (int) NotifyFssTransType.ConfResultRead) {
                return SignFormat.CadesAndRawSign;
            }

            return SignFormat.Cades;
        }

        public ZipContentType DetectZipContentType(ITypeOf transType, ITypeOf docType) {
            // The three confirmation transactions are plain archives without a signature inside.
            // Notify is an archive with nothing nested. Any other transaction code yields
            // Undefined.
            switch (transType.TypeInCode) {
                case (int) NotifyFssTransType.ConfRead:
                case (int) NotifyFssTransType.ConfResultRead:
                case (int) NotifyFssTransType.ConfReadDeletionResult:
                    return ZipContentType.ZipWithoutSignInside;
                case (int) NotifyFssTransType.Notify:
                    return ZipContentType.ZipNoNested;
                default:
                    return ZipContentType.Undefined;
            }
        }
            public TypeOfInternalCryptoOperation DetectInternalCryptoType(ITypeOf transType) => TypeOfInternalCryptoOperation.NoInternalCrypto;

        public FssDocFlowType TypeOfEdo => FssDocFlowType.FssNonFinancial;
    }
}
