/*
 * Describes how ReqMesFss containers are packed for every transaction and document type: no outer
 * encryption, a CAdES signature, and archives with no signature inside.
 */
namespace UnpackContainer.Department.Fss.Edo.ReqMesFss {
    using Common.Interfaces.Enums;
    using CommonModule.Interfaces.CalcInfo;
    using CommonModule.Interfaces.Config.Enum;
    using CommonModule.Interfaces.PackageDesc.Common;
    using CommonModule.Reglament.Department.Fss;
    using CommonModule.Reglament.Department.Fss.Edo.ReqMesFss;

    public class ReqMesFssFormatDetector : IFormatDetector<FssDocFlowType> {
        public EncryptFormat DetectEncryptFormat(ITypeOf transType, ITypeOf docType) {
            return EncryptFormat.NoEncrypt;
        }

        public SignFormat DetectSignType(ITypeOf transType, ITypeOf docType) {
            return SignFormat.Cades;
        }

        public ZipContentType DetectZipContentType(ITypeOf transType, ITypeOf docType) {
            return ZipContentType.ZipWithoutSignInside;
        }

        public TypeOfInternalCryptoOperation DetectInternalCryptoType(ITypeOf transType) {
            // Only the request-message transaction asks for an internal encryption step; every
            // other transaction code gets none.
            if (transType.TypeInCode == (int) ReqMesFssTransType.RequestMessageFsTransType) {
                return TypeOfInternalCryptoOperation.Encrypt;
            }

            return TypeOfInternalCryptoOperation.NoInternalCrypto;
        }

        public FssDocFlowType TypeOfEdo => FssDocFlowType.FssNonFinancialMessageForms;
    }
}
