/*
 * Raw encoding, property and OID constants for callers that need plain numbers or strings instead
 * of enum members.
 */
namespace NativeLibs.Interfaces
{
    public static class NativeApiConst
    {
        public const uint X509_ASN_ENCODING = 0x00000001;
        public const uint PKCS_7_ASN_ENCODING = 0x00010000;
        public const int CERT_KEY_PROV_INFO_PROP_ID = 2;
        public const string szOID_COMMON_NAME = "2.5.4.3";
        public const string szOID_PKCS_9_SIGNING_TIME = "1.2.840.113549.1.9.5";
    }
}
