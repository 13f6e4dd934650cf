/*
 * Sequential-layout mirrors of native CryptoAPI blobs, extensions and revocation-list records,
 * used to read from or pass to unmanaged memory; field order and types fix the native layout. From
 * a CRL_CONTEXT, pCrlInfo leads to a CRL_INFO. Its rgCRLEntry and rgExtension are arrays sized by
 * cCRLEntry and cExtension. The blobs inside keep pbData pointing into native memory.
 */
using System;
using System.Runtime.InteropServices;
using NativeLibs.Interfaces.CommonObject.CommonStructure;

namespace NativeLibs.Interfaces.CommonObject
{
    /// <summary>
    /// Блок данных (CRYPT_INTEGER_BLOB и родственные).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct CRYPTOAPI_BLOB
    {
        public int cbData;
        public IntPtr pbData;

        /// <summary>
        /// Закодированный сертификат контекста.
        /// </summary>
        public CRYPTOAPI_BLOB(CERT_CONTEXT certContext)
        {
            // Only the length and the pointer are copied, not the bytes, so the blob must not
            // outlive the certificate context that owns the encoding.
            cbData = (int)certContext.cbCertEncoded;
            pbData = certContext.pbCertEncoded;
        }
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct CERT_EXTENSION
    {
        /// <summary>
        /// Marshalled as a pointer to an ANSI string, matching the native char* object identifier.
        /// </summary>
        [MarshalAs(UnmanagedType.LPStr)]
        public string pszObjId;
        [MarshalAs(UnmanagedType.Bool)]
        public bool fCritical;
        public CRYPTOAPI_BLOB Value;
    }

    /// <summary>
    /// Структуры списка отзыва.
    /// </summary>
    public static class StructMapping
    {
        [StructLayout(LayoutKind.Sequential)]
        public struct CRL_CONTEXT
        {
            public int dwCertEncodingType;
            public IntPtr pbCrlEncoded;
            public int cbCrlEncoded;
            public IntPtr pCrlInfo;
            public IntPtr hCertStore;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct CRL_INFO
        {
            public int dwVersion;
            public CRYPT_ALGORITHM_IDENTIFIER SignatureAlgorithm;
            public CRYPTOAPI_BLOB Issuer;
            /// <summary>
            /// Each time field is 8 bytes, the size of a native FILETIME. DateTime.FromFileTimeUtc
            /// converts it.
            /// </summary>
            public long ThisUpdate;
            public long NextUpdate;
            public int cCRLEntry;
            /// <summary>
            /// Points to cCRLEntry consecutive CRL_ENTRY structures. Read them with
            /// Marshal.PtrToStructure, stepping by Marshal.SizeOf&lt;CRL_ENTRY&gt;().
            /// </summary>
            public IntPtr rgCRLEntry;
            public int cExtension;
            public IntPtr rgExtension;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct CRL_ENTRY
        {
            public CRYPTOAPI_BLOB SerialNumber;
            public long RevocationDate;
            public int cExtension;
            public IntPtr rgExtension;
        }
    }
}
