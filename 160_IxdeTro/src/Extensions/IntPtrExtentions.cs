/*
 * Pointer helpers for native calls: a zero test, copying a known number of bytes into a new array,
 * and reading zero-terminated ANSI or UTF-8 strings.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace IxdeTro.Extensions
{
    internal static class IntPtrExtentions
    {
        public static bool IsZeroPtr(this IntPtr ptr) => ptr == IntPtr.Zero;

        public static byte[] GetByteFromPtr(this IntPtr ptr, int size)
        {
            var result = new byte[size];
            Marshal.Copy(ptr, result, 0, size);
            return result;
        }

        public static string? ToStringAnsi(this IntPtr psz) => Marshal.PtrToStringAnsi(psz);

        public static string ToStringUtf8(this IntPtr nativeUtf8)
        {
            // Counts bytes up to the first zero, so 68 69 00 gives len 2 and "hi"; the zero itself
            // is not copied.
            int len = 0;

            while (Marshal.ReadByte(nativeUtf8, len) != 0) ++len;

            byte[] buffer = new byte[len];
            Marshal.Copy(nativeUtf8, buffer, 0, buffer.Length);
            return Encoding.UTF8.GetString(buffer);
        }
    }
}
