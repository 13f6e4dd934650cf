/*
 * Declares the option sets that callers cast to uint and pass to native provider, hash,
 * certificate-search and object-query calls, so each member must keep its numeric value. Several
 * members are aliases that share a value with another member, and either name can be used at a
 * call site. Enums marked Flags may be combined with OR. The others hold a single selector.
 */
using System;

namespace NativeLibs.Interfaces.CommonObject
{
    /// <summary>
    /// Флаги открытия контекста криптопровайдера.
    /// </summary>
    [Flags]
    public enum CryptAcquireContextFlags : uint
    {
        None = 0,
        /// <summary>
        /// Has the same value as None, so the two compare equal.
        /// </summary>
        CRYPT_None = None,
        CRYPT_NEWKEYSET = 0x8,
        DeleteKeyset = 0x10,
        CRYPT_MACHINE_KEYSET = 0x20,
        MachineKeyset = CRYPT_MACHINE_KEYSET,
        CRYPT_SILENT = 0x40,
        /// <summary>
        /// Only the top four bits are set, so this value never overlaps the low-bit flags above
        /// when OR-ed with them.
        /// </summary>
        CRYPT_VERIFYCONTEXT = 0xF0000000,
        VerifyContext = CRYPT_VERIFYCONTEXT
    }

    [Flags]
    public enum CryptCreateHashFlags : uint
    {
        None = 0
    }

    /// <summary>
    /// Параметры криптопровайдера (PP_*).
    /// </summary>
    public enum CryptProvParam : uint
    {
        PP_NAME = 4,
        PP_SIGNATURE_PIN = 33,
        PP_UNIQUE_CONTAINER = 36,
        UNIQUE_CONTAINER = PP_UNIQUE_CONTAINER,
        PP_DHOID = 106,
        READER_NAMES = 114,
        PP_USERNAME = 120,
        PP_FQCN = 140
    }

    /// <summary>
    /// Критерий поиска сертификата в хранилище (CERT_FIND_*).
    /// </summary>
    public enum CertFindType : uint
    {
        CERT_FIND_HASH = 0x10000,
        CERT_FIND_SUBJECT_STR = 0x80007,
        CERT_FIND_ISSUER_STR = 0x80004
    }

    public enum CertQueryObjectType : uint
    {
        CERT_QUERY_OBJECT_FILE = 1,
        CERT_QUERY_OBJECT_BLOB = 2
    }

    [Flags]
    public enum ExpectedContentTypeFlags : uint
    {
        CERT_QUERY_CONTENT_FLAG_CRL = 1 << 3
    }

    [Flags]
    public enum ExpectedFormatTypeFlags : uint
    {
        CERT_QUERY_FORMAT_FLAG_BINARY = 1 << 1,
        CERT_QUERY_FORMAT_FLAG_BASE64_ENCODED = 1 << 2,
        CERT_QUERY_FORMAT_FLAG_ASN_ASCII_HEX_ENCODED = 1 << 3,
        /// <summary>
        /// Combines the three formats: 2 | 4 | 8 = 14 (0xE).
        /// </summary>
        CERT_QUERY_FORMAT_FLAG_ALL = CERT_QUERY_FORMAT_FLAG_BINARY | CERT_QUERY_FORMAT_FLAG_BASE64_ENCODED | CERT_QUERY_FORMAT_FLAG_ASN_ASCII_HEX_ENCODED
    }
}
