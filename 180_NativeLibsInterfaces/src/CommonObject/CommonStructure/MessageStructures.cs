/*
 * Declares the CryptoAPI low-level message (CMSG) structures for streaming, enveloping, signing
 * and decrypting. It also declares the provider's blob layouts for a GOST session key and a public
 * key. Signers, recipients, certificates and attributes are passed as an IntPtr to native memory
 * with a separate count, so the caller marshals each element and keeps that memory allocated while
 * the call uses it.
 */
using System;
using System.Runtime.InteropServices;
using NativeLibs.Interfaces.CommonObject.CommonDelegate;
using NativeLibs.Interfaces.Handles;

namespace NativeLibs.Interfaces.CommonObject.CommonStructure
{
    [StructLayout(LayoutKind.Sequential)]
    public struct CMSG_STREAM_INFO
    {
        /// <summary>
        /// cbContent is the total content length when it is known. CryptoAPI uses 0xFFFFFFFF for
        /// content of indefinite length.
        /// </summary>
        public uint cbContent;
        /// <summary>
        /// The delegate is marshalled as a function pointer, and the delegate instance must stay
        /// referenced for as long as native code may call it. Otherwise the garbage collector may
        /// collect it while the message is still open.
        /// </summary>
        public StreamOutputCallbackDelegate pfnStreamOutput;
        public IntPtr pvArg;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct CMSG_ENVELOPED_ENCODE_INFO
    {
        public int cbSize;
        public SafeCryptProvHandle hCryptProv;
        public CRYPT_ALGORITHM_IDENTIFIER ContentEncryptionAlgorithm;
        public IntPtr pvEncryptionAuxInfo;
        /// <summary>
        /// rgpRecipients holds cRecipients pointers, each to a recipient's CERT_INFO.
        /// </summary>
        public int cRecipients;
        public IntPtr rgpRecipients;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct CMSG_SIGNER_ENCODE_INFO
    {
        public int cbSize;
        /// <summary>
        /// Points to the signer certificate's CERT_INFO, such as the one reached through
        /// CERT_CONTEXT.pCertInfo.
        /// </summary>
        public IntPtr pCertInfo;
        public IntPtr hCryptProv;
        /// <summary>
        /// dwKeySpec is 1 for AT_KEYEXCHANGE and 2 for AT_SIGNATURE.
        /// </summary>
        public uint dwKeySpec;
        public CRYPT_ALGORITHM_IDENTIFIER HashAlgorithm;
        public IntPtr pvHashAuxInfo;
        public int cAuthAttr;
        public IntPtr rgAuthAttr;
        public int cUnauthAttr;
        public IntPtr rgUnauthAttr;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct CMSG_SIGNED_ENCODE_INFO
    {
        public int cbSize;
        public uint cSigners;
        public IntPtr rgSigners;
        public uint cCertEncoded;
        public IntPtr rgCertEncoded;
        public uint cCrlEncoded;
        public IntPtr rgCrlEncoded;

        /// <summary>
        /// Sets cbSize only and zeroes every count and pointer, so the signers, certificates and
        /// CRLs are filled in afterwards. A typical argument is
        /// Marshal.SizeOf&lt;CMSG_SIGNED_ENCODE_INFO&gt;().
        /// </summary>
        public CMSG_SIGNED_ENCODE_INFO(int size)
        {
            cbSize = size;
            cSigners = 0;
            rgSigners = IntPtr.Zero;
            cCertEncoded = 0;
            rgCertEncoded = IntPtr.Zero;
            cCrlEncoded = 0;
            rgCrlEncoded = IntPtr.Zero;
        }
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct CMSG_CTRL_DECRYPT_PARA
    {
        public int cbSize;
        public SafeCryptProvHandle hKey;
        public int dwKeySpec;
        /// <summary>
        /// dwRecipientIndex is the zero-based position of the recipient in the message.
        /// </summary>
        public int dwRecipientIndex;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct CRYPT_ATTRIBUTE
    {
        public IntPtr pszObjId;
        /// <summary>
        /// cValue is the number of value blobs stored one after another at rgValue.
        /// </summary>
        public uint cValue;
        public IntPtr rgValue;
    }

    /// <summary>
    /// Версия и сборка криптопровайдера.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct PROV_PP_VERSION_EX
    {
        public uint PKZI_Build;
        public uint SKZI_Build;
        public uint TypeDecoded;
    }

    /// <summary>
    /// Зашифрованный сессионный ключ ГОСТ 28147-89: заголовок, UKM, ключ, имитовставка и параметры шифрования (DER).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public unsafe struct CRYPT_SIMPLEBLOB
    {
        /// <summary>
        /// The header takes 16 bytes (1+1+2+4+4+4) and the fixed arrays take 8+32+4+16 = 60, so the
        /// whole blob is 76 bytes. Fixed buffers keep the arrays inline, which is why the struct is
        /// unsafe.
        /// </summary>
        public byte bType;
        public byte bVersion;
        public short reserved;
        public uint aiKeyAlg;
        public uint Magic;
        public uint EncryptKeyAlgId;
        public fixed byte bSV[8];
        public fixed byte bEncryptedKey[32];
        public fixed byte bMacKey[4];
        public fixed byte bEncryptionParamSet[16];
    }

    /// <summary>
    /// Открытый ключ: заголовок, затем параметры ключа (DER) и сам ключ длиной BitLen бит в конце блока.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public unsafe struct CRYPT_PUBLICKEYBLOB
    {
        public byte bType;
        public byte bVersion;
        public short reserved;
        public uint aiKeyAlg;
        public uint Magic;
        /// <summary>
        /// BitLen / 8 gives the key length in bytes, so BitLen 256 means the key takes the last 32
        /// bytes and the parameters come before it. The header plus the 64-byte buffer makes 80
        /// bytes.
        /// </summary>
        public uint BitLen;
        public fixed byte bParamsAndKey[64];
    }
}
