/*
 * Unsafe mirrors of native attribute lists. CRYPT_ATTRIBUTES_unsafe holds cAttr attributes at
 * rgAttr, and each attribute holds cValue blobs at rgValue, so reaching a value's bytes takes two
 * pointer steps.
 */
using System;
using System.Runtime.InteropServices;

namespace NativeLibs.Interfaces.CommonObject.UnsafeStructVersion
{
    [StructLayout(LayoutKind.Sequential)]
    public struct DATA_BLOB_unsafe
    {
        public uint cbData;
        public IntPtr pbData;
    }

    [StructLayout(LayoutKind.Sequential)]
    public unsafe struct CRYPT_ATTRIBUTE_unsafe
    {
        public IntPtr pszObjId;
        public uint cValue;
        public DATA_BLOB_unsafe* rgValue;
    }

    [StructLayout(LayoutKind.Sequential)]
    public unsafe struct CRYPT_ATTRIBUTES_unsafe
    {
        public uint cAttr;
        public CRYPT_ATTRIBUTE_unsafe* rgAttr;
    }
}
