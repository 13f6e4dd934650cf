/*
 * Pointer-typed blob and signer-info structures for unsafe code, where byte* lets callers index
 * native bytes directly. CMSG_SIGNER_INFO_Partial maps only the leading signer fields, so
 * Marshal.SizeOf gives less than the full native record.
 */
using System.Runtime.InteropServices;

namespace NativeLibs.Interfaces.CommonObject.UnsafeStructVersion.UnsafeCommonStructure
{
    [StructLayout(LayoutKind.Sequential)]
    public unsafe struct CRYPTOAPI_BLOB_unsafe
    {
        public int cbData;
        public byte* pbData;

        public CRYPTOAPI_BLOB_unsafe(int size, byte* data)
        {
            cbData = size;
            pbData = data;
        }
    }

    /// <summary>
    /// Издатель и серийный номер подписанта.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct CMSG_SIGNER_INFO_Partial
    {
        public int dwVersion;
        public CRYPTOAPI_BLOB_unsafe Issuer;
        public CRYPTOAPI_BLOB_unsafe SerialNumber;
    }
}
