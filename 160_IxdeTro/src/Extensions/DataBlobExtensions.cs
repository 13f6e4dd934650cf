using NativeLibs.Interfaces.CommonObject;
using NativeLibs.Interfaces.CommonObject.UnsafeStructVersion;
using System;
using System.Runtime.InteropServices;

namespace IxdeTro.Extensions;

/// <summary>
/// Some extensions for DataBlob
/// </summary>
internal static class DataBlobExtensions
{
    /// <summary>
    /// Получить массив байт из даных об объекте
    /// </summary>
    public static byte[] ToByteArray(this DATA_BLOB_unsafe blob)
    {
        // A zero size returns the shared empty array without reading pbData.
        if (blob.cbData == 0)
            return Array.Empty<byte>();

        // cbData is cast to int, so Marshal.Copy reads exactly that many bytes from pbData.
        int dataSize = (int)blob.cbData;
        byte[] buffer = new byte[dataSize];
        Marshal.Copy(blob.pbData, buffer, 0, dataSize);
        return buffer;
    }
}
