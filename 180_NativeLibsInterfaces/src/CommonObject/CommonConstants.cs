/*
 * Collects CryptoAPI numeric constants and OIDs for the native interop layer, grouped into small
 * static classes. X509_ASN_ENCODING appears in three classes, as uint in two of them and as int in
 * X509AsnEncoding, and PKCS_7_ASN_ENCODING appears in two. The usual combined encoding is X509 |
 * PKCS_7 = 0x00010001.
 */
namespace NativeLibs.Interfaces.CommonObject
{
    public static class CommonConst
    {
        public const uint DWORD_BYTES = 4;
        /// <summary>
        /// The system-store location flags sit in the high word and are ORed with the open flags
        /// passed to CertOpenStore.
        /// </summary>
        public const uint CERT_SYSTEM_STORE_CURRENT_USER = 0x10000;
        public const uint CERT_SYSTEM_STORE_LOCAL_MACHINE = 0x20000;
        public const uint CERT_CHAIN_REVOCATION_CHECK_CACHE_ONLY = 0x80000000;
        public const uint CERT_STORE_ADD_REPLACE_EXISTING = 3;
        /// <summary>
        /// Declared as nint because CertOpenStore takes its provider as a pointer-sized argument,
        /// and the predefined providers are given as small integers.
        /// </summary>
        public const nint CERT_STORE_PROV_SYSTEM = 10;
    }

    public static class CommonConstants
    {
        public const uint X509_ASN_ENCODING = 0x00000001;
        public const uint PKCS_7_ASN_ENCODING = 0x00010000;
        public const uint CMSG_SIGNED = 2;

        public static class CertContextProperty
        {
            public const int CERT_KEY_PROV_INFO_PROP_ID = 2;
        }
    }

    public static class CryptOpenStoreConstants
    {
        public const uint X509_ASN_ENCODING = 0x00000001;
    }

    public static class X509AsnEncoding
    {
        public const int X509_ASN_ENCODING = 0x00000001;
        public const int PKCS_7_ASN_ENCODING = 0x00010000;
    }

    public static class CertOIDs
    {
        public const string szOID_KEY_USAGE = "2.5.29.15";
        public const string SZ_OID_SUBJECT_ALT_NAME2 = "2.5.29.17";
        public const string szOID_ENHANCED_KEY_USAGE = "2.5.29.37";
    }

    public static class VB
    {
        /// <summary>
        /// These are bit flags and combine with OR, so digital signature plus non-repudiation is
        /// 0x80 | 0x40 = 0xC0.
        /// </summary>
        public enum KeyUsageFlags
        {
            CERT_DATA_ENCIPHERMENT_KEY_USAGE = 0x10,
            CERT_KEY_ENCIPHERMENT_KEY_USAGE = 0x20,
            CERT_NON_REPUDIATION_KEY_USAGE = 0x40,
            CERT_DIGITAL_SIGNATURE_KEY_USAGE = 0x80
        }
    }
}
