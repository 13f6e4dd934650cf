/*
 * Mirrors the Win32 CryptoAPI certificate, chain, import and OID-info structures with sequential
 * layout so they can be marshalled to and from native calls. Pointer fields are IntPtr, or raw
 * pointers in the Unsafe variants, so nested data must be read in a separate step. For example,
 * the CERT_INFO behind CERT_CONTEXT.pCertInfo is fetched with Marshal.PtrToStructure. The field
 * order must match the native definitions exactly, because the offsets come from declaration
 * order.
 */
using System;
using System.Runtime.InteropServices;

namespace NativeLibs.Interfaces.CommonObject.CommonStructure
{
    [StructLayout(LayoutKind.Sequential)]
    public struct FILETIME
    {
        /// <summary>
        /// The two halves form one 64-bit count of 100 ns ticks since 1601 UTC: ((long)high
        /// &lt;&lt; 32) | (uint)low. The low half is an int, so it must be cast to uint first: a
        /// low value of -1 with high 0 gives 4294967295 only after that cast.
        /// </summary>
        public int dwLowDateTime;
        public int dwHighDateTime;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct CRYPT_ALGORITHM_IDENTIFIER
    {
        [MarshalAs(UnmanagedType.LPStr)]
        public string pszObjId;
        public CRYPTOAPI_BLOB Parameters;

        public CRYPT_ALGORITHM_IDENTIFIER(string objId)
        {
            pszObjId = objId;
            // A zeroed blob means the algorithm has no parameters.
            Parameters = default;
        }
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct CRYPT_BIT_BLOB
    {
        /// <summary>
        /// cbData counts bytes and cUnusedBits counts spare bits in the last byte, so cbData 64
        /// with cUnusedBits 0 is exactly 512 bits.
        /// </summary>
        public int cbData;
        public IntPtr pbData;
        public int cUnusedBits;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct CERT_PUBLIC_KEY_INFO
    {
        public CRYPT_ALGORITHM_IDENTIFIER Algorithm;
        public CRYPT_BIT_BLOB PublicKey;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct CERT_CONTEXT
    {
        public uint dwCertEncodingType;
        /// <summary>
        /// pbCertEncoded points to the encoded certificate, which is cbCertEncoded bytes long.
        /// </summary>
        public IntPtr pbCertEncoded;
        public uint cbCertEncoded;
        public IntPtr pCertInfo;
        public IntPtr hCertStore;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct CERT_INFO
    {
        public int dwVersion;
        public CRYPTOAPI_BLOB SerialNumber;
        public CRYPT_ALGORITHM_IDENTIFIER SignatureAlgorithm;
        public CRYPTOAPI_BLOB Issuer;
        public FILETIME NotBefore;
        public FILETIME NotAfter;
        public CRYPTOAPI_BLOB Subject;
        public CERT_PUBLIC_KEY_INFO SubjectPublicKeyInfo;
        public CRYPT_BIT_BLOB IssuerUniqueId;
        public CRYPT_BIT_BLOB SubjectUniqueId;
        /// <summary>
        /// cExtension is the number of CERT_EXTENSION entries laid out one after another at
        /// rgExtension.
        /// </summary>
        public int cExtension;
        public IntPtr rgExtension;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct CRYPT_KEY_PROV_INFO
    {
        /// <summary>
        /// The container and provider names are Unicode string pointers, read with
        /// Marshal.PtrToStringUni.
        /// </summary>
        public IntPtr pwszContainerName;
        public IntPtr pwszProvName;
        public int dwProvType;
        public int dwFlags;
        public int cProvParam;
        public IntPtr rgProvParam;
        public int dwKeySpec;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct CERT_ENHKEY_USAGE
    {
        /// <summary>
        /// cUsageIdentifier is the number of ANSI OID string pointers in the array at
        /// rgpszUsageIdentifier.
        /// </summary>
        public uint cUsageIdentifier;
        public IntPtr rgpszUsageIdentifier;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct CERT_USAGE_MATCH
    {
        public uint dwType;
        public CERT_ENHKEY_USAGE Usage;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct CERT_CHAIN_PARA
    {
        /// <summary>
        /// cbSize tells the native side which of its fields are present, which is why this shorter
        /// struct can still be passed when cbSize equals its own marshalled size.
        /// </summary>
        public int cbSize;
        public CERT_USAGE_MATCH RequestedUsage;
    }

    /// <summary>
    /// Контекст цепочки; поля TrustStatus развернуты.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct CERT_CHAIN_CONTEXT
    {
        public int cbSize;
        /// <summary>
        /// A value of 0 in dwErrorStatus means the chain was built with no trust errors.
        /// </summary>
        public uint dwErrorStatus;
        public uint dwInfoStatus;
        public int cChain;
        /// <summary>
        /// rgpChain points to an array of cChain pointers, each to a simple chain.
        /// </summary>
        public IntPtr rgpChain;
        public int cLowerQualityChainContext;
        public IntPtr rgpLowerQualityChainContext;
        public int fHasRevocationFreshnessTime;
        public uint dwRevocationFreshnessTime;
    }

    [StructLayout(LayoutKind.Sequential)]
    public unsafe struct CERT_CHAIN_CONTEXTUnsafe
    {
        public int cbSize;
        public uint dwErrorStatus;
        public uint dwInfoStatus;
        public int cChain;
        /// <summary>
        /// The pointer fields here are IntPtr*, so rgpChain[i] can be indexed directly, at the cost
        /// of needing an unsafe context.
        /// </summary>
        public IntPtr* rgpChain;
        public int cLowerQualityChainContext;
        public IntPtr* rgpLowerQualityChainContext;
        public int fHasRevocationFreshnessTime;
        public uint dwRevocationFreshnessTime;
    }

    [StructLayout(LayoutKind.Sequential)]
    public unsafe struct CERT_SIMPLE_CHAINUnsafe
    {
        public int cbSize;
        public uint dwErrorStatus;
        public uint dwInfoStatus;
        public int cElement;
        /// <summary>
        /// rgpElement[0] is the end certificate, and the elements run toward the root, for cElement
        /// entries in total.
        /// </summary>
        public IntPtr* rgpElement;
        public IntPtr pTrustListInfo;
        public int fHasRevocationFreshnessTime;
        public uint dwRevocationFreshnessTime;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct CERT_CHAIN_ELEMENT
    {
        public int cbSize;
        /// <summary>
        /// Points to the CERT_CONTEXT of the certificate at this position in the chain.
        /// </summary>
        public IntPtr pCertContext;
        public uint dwErrorStatus;
        public uint dwInfoStatus;
        public IntPtr pRevocationInfo;
        public IntPtr pIssuanceUsage;
        public IntPtr pApplicationUsage;
        public IntPtr pwszExtendedErrorInfo;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct CRYPTUI_WIZ_IMPORT_SRC_INFO
    {
        public int dwSize;
        public int dwSubjectChoice;
        public IntPtr pCertContext;
        public int dwFlags;
        /// <summary>
        /// The password is marshalled as a Unicode string.
        /// </summary>
        [MarshalAs(UnmanagedType.LPWStr)]
        public string pwszPassword;
    }

    /// <summary>
    /// Selects what the key passed to CryptFindOIDInfo is: an OID string, a Unicode name, or a
    /// pointer to an ALG_ID.
    /// </summary>
    public enum CryptOIDInfo : uint
    {
        CRYPT_OID_INFO_OID_KEY = 1,
        CRYPT_OID_INFO_NAME_KEY = 2,
        CRYPT_OID_INFO_ALGID_KEY = 3
    }

    public enum CryptOIDGroupId : uint
    {
        CRYPT_HASH_ALG_OID_GROUP_ID = 1,
        CRYPT_ENCRYPT_ALG_OID_GROUP_ID = 2,
        CRYPT_PUBKEY_ALG_OID_GROUP_ID = 3,
        CRYPT_SIGN_ALG_OID_GROUP_ID = 4
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct CRYPT_OID_INFO
    {
        /// <summary>
        /// dwGroupId takes a CryptOIDGroupId value. For the hash and encryption groups, dwValue
        /// holds the ALG_ID, and pwszName is a Unicode string pointer.
        /// </summary>
        public int cbSize;
        [MarshalAs(UnmanagedType.LPStr)]
        public string pszOID;
        public IntPtr pwszName;
        public int dwGroupId;
        public int dwValue;
        public CRYPTOAPI_BLOB ExtraInfo;
    }
}
