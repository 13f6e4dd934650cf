/*
 * Holds more native constants that callers cast to uint. The CommonEnums members share one type
 * but come from unrelated parameter groups, which is why two of them have the value 0.
 */
namespace NativeLibs.Interfaces.CommonObject.Enums
{
    public enum CommonEnums : uint
    {
        USAGE_MATCH_TYPE_AND = 0,
        /// <summary>
        /// Has the same value as USAGE_MATCH_TYPE_AND, so converting 0 back to a name does not tell
        /// which of the two was meant.
        /// </summary>
        CERT_TRUST_NO_ERROR = 0,
        CERT_KEY_PROV_INFO_PROP_ID = 2,
        CERT_TRUST_IS_BAD_KEY_USAGE = 0x10,
        CERT_DIGITAL_SIGNATURE_KEY_USAGE = 0x80
    }

    public enum CertEncodingType : uint
    {
        X509_ASN_ENCODING_GOST = 0x00010001
    }

    public enum CryptMessageType : uint
    {
        CMSG_ENVELOPED = 3
    }

    [System.Flags]
    public enum CryptGenKeyTypes : uint
    {
        NonExportableKey = 0,
        CRYPT_EXPORTABLE = 0x1,
        ExportableKey = CRYPT_EXPORTABLE,
        /// <summary>
        /// Combining the flags gives CRYPT_EXPORTABLE | CRYPT_PREGEN = 0x41. NonExportableKey is
        /// the empty set.
        /// </summary>
        CRYPT_PREGEN = 0x40
    }

    /// <summary>
    /// Режим блочного шифрования (CRYPT_MODE_*).
    /// </summary>
    public enum GostCipherMode
    {
        CRYPT_MODE_CBC = 1,
        CRYPT_MODE_CFB = 4
    }

    /// <summary>
    /// Тип строкового значения атрибута имени (CERT_RDN_*).
    /// </summary>
    public enum CertRdnValueType : uint
    {
        CERT_RDN_NUMERIC_STRING = 3,
        CERT_RDN_PRINTABLE_STRING = 4,
        CERT_RDN_IA5_STRING = 7,
        CERT_RDN_UTF8_STRING = 13
    }
}
