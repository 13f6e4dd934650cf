/*
 * Declares CryptoAPI structures for building a PKCS#10 certificate request: a subject name made of
 * RDNs, public key info, request attributes, and extensions such as alternative names, a
 * certificate template and S/MIME capabilities. It also declares the native token listing, a
 * Storages block holding StorageInfo entries. Nested arrays are an IntPtr plus a count, so the
 * caller lays out each array in unmanaged memory and points the parent structure at it.
 */
using System;
using System.Runtime.InteropServices;
using NativeLibs.Interfaces.CommonObject.Enums;

namespace NativeLibs.Interfaces.CommonObject.CommonStructure
{
    [StructLayout(LayoutKind.Sequential)]
    public struct CERT_REQUEST_INFO
    {
        /// <summary>
        /// CERT_REQUEST_V1 is 0.
        /// </summary>
        public int dwVersion;
        public CRYPTOAPI_BLOB Subject;
        public CERT_PUBLIC_KEY_INFO SubjectPublicKeyInfo;
        /// <summary>
        /// cAttribute is the number of CRYPT_ATTRIBUTE entries at rgAttribute.
        /// </summary>
        public int cAttribute;
        public IntPtr rgAttribute;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct CERT_RDN_ATTR
    {
        [MarshalAs(UnmanagedType.LPStr)]
        public string pszObjId;
        public CertRdnValueType dwValueType;
        /// <summary>
        /// Value holds the attribute bytes in the form that dwValueType names.
        /// </summary>
        public CRYPTOAPI_BLOB Value;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct CERT_RDN
    {
        /// <summary>
        /// A name is built as CERT_NAME_INFO, then CERT_RDN entries, then CERT_RDN_ATTR entries. A
        /// subject with CN and O as separate RDNs has cRDN = 2, and each RDN has cRDNAttr = 1.
        /// </summary>
        public int cRDNAttr;
        public IntPtr rgRDNAttr;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct CERT_NAME_INFO
    {
        public int cRDN;
        public IntPtr rgRDN;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct CERT_NAME_VALUE
    {
        public CertRdnValueType dwValueType;
        public CRYPTOAPI_BLOB Value;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct CERT_EXTENSION_Unsafe
    {
        /// <summary>
        /// The OID is a raw pointer, so the caller allocates the ANSI string, for example with
        /// Marshal.StringToHGlobalAnsi, and frees it after the call.
        /// </summary>
        public IntPtr pszObjId;
        /// <summary>
        /// fCritical is a Win32 BOOL held as an int, where any nonzero value means critical.
        /// </summary>
        public int fCritical;
        public CRYPTOAPI_BLOB Value;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct CERT_EXTENSIONS
    {
        public int cExtension;
        public IntPtr rgExtension;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct CERT_TEMPLATE_EXT
    {
        [MarshalAs(UnmanagedType.LPStr)]
        public string pszObjId;
        public int dwMajorVersion;
        /// <summary>
        /// UnmanagedType.Bool marshals the field as a 4-byte BOOL. dwMinorVersion matters only when
        /// fMinorVersion is true.
        /// </summary>
        [MarshalAs(UnmanagedType.Bool)]
        public bool fMinorVersion;
        public int dwMinorVersion;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct CRYPT_SMIME_CAPABILITY
    {
        [MarshalAs(UnmanagedType.LPStr)]
        public string pszObjId;
        public CRYPTOAPI_BLOB Parameters;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct CRYPT_SMIME_CAPABILITIES
    {
        public int cCapability;
        public IntPtr rgCapability;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct CRYPT_CSP_PROVIDER
    {
        public int dwKeySpec;
        public IntPtr pwszProviderName;
        /// <summary>
        /// The provider signature is a bit blob, so its length is cbData bytes minus cUnusedBits.
        /// </summary>
        public CRYPT_BIT_BLOB Signature;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct CRYPT_ENROLLMENT_NAME_VALUE_PAIR
    {
        public IntPtr pwszName;
        public IntPtr pwszValue;
    }

    /// <summary>
    /// Значение альтернативного имени; размер объединения - два указателя.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct CERT_ALT_NAME_ENTRY_VALUE
    {
        /// <summary>
        /// pwszDNSName overlays the first pointer of the native union, so string choices such as a
        /// DNS name or an e-mail address are set through it.
        /// </summary>
        public IntPtr pwszDNSName;
        public IntPtr reserved;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct CERT_ALT_NAME_ENTRY
    {
        /// <summary>
        /// dwAltNameChoice picks the union member: 2 is an RFC 822 e-mail address and 3 is a DNS
        /// name, and both need a Unicode string in Value.
        /// </summary>
        public int dwAltNameChoice;
        public CERT_ALT_NAME_ENTRY_VALUE Value;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct CERT_ALT_NAME_INFO
    {
        public int cAltEntry;
        public IntPtr rgAltEntry;
    }

    /// <summary>
    /// Токен: слот и тип.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct TokenInfo
    {
        public uint SlotId;
        public uint TokenType;
    }

    /// <summary>
    /// Хранилище на токене: имя (UTF-8) и токен.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct StorageInfo
    {
        /// <summary>
        /// TokenName is a UTF-8 string pointer, read with Marshal.PtrToStringUTF8.
        /// </summary>
        public IntPtr TokenName;
        public TokenInfo TokenInfo;
    }

    /// <summary>
    /// Перечень хранилищ: Count элементов StorageInfo подряд.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct Storages
    {
        public int Count;
        /// <summary>
        /// Entry i is found at StorageInfo + i * Marshal.SizeOf&lt;StorageInfo&gt;(). On 64-bit an
        /// entry is 16 bytes (an 8-byte pointer plus two 4-byte uints), so the third entry starts
        /// at offset 32. On 32-bit an entry is 12 bytes.
        /// </summary>
        public IntPtr StorageInfo;
    }
}
