// Stand-in for the native crypto engine (see CryptoEngine.cs): unmanaged memory that the engine's structures live in.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using NativeLibs.Interfaces.CommonObject;

namespace TxCryptoEngine
{
    /// <summary>
    /// Blocks of unmanaged memory owned by one engine object (a certificate context, a message) and freed with it, so
    /// that the pointers handed to the caller stay valid while the object lives.
    /// </summary>
    internal sealed class NativeBlocks : IDisposable
    {
        private readonly List<IntPtr> _blocks = new List<IntPtr>();
        private readonly List<(IntPtr Ptr, Type Type)> _structs = new List<(IntPtr, Type)>();

        /// <summary>
        /// wchar_t of the platform, as 180's SafeLocalAllocHandle writes it: UTF-16 on Windows, UTF-32 elsewhere.
        /// </summary>
        public static Encoding Wide => RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? Encoding.Unicode : Encoding.UTF32;

        public IntPtr Alloc(int size)
        {
            var ptr = Marshal.AllocHGlobal(Math.Max(size, 1));
            _blocks.Add(ptr);
            return ptr;
        }

        public IntPtr Bytes(byte[] data)
        {
            var ptr = Alloc(data.Length);
            Marshal.Copy(data, 0, ptr, data.Length);
            return ptr;
        }

        public CRYPTOAPI_BLOB Blob(byte[] data) => new CRYPTOAPI_BLOB { cbData = data.Length, pbData = Bytes(data) };

        public IntPtr Ansi(string value) => Bytes(Encoding.ASCII.GetBytes(value + '\0'));

        public IntPtr WideString(string value) => Bytes(Wide.GetBytes(value + '\0'));

        public IntPtr Struct<T>(T value) where T : struct
        {
            var ptr = Alloc(Marshal.SizeOf<T>());
            Marshal.StructureToPtr(value, ptr, false);
            _structs.Add((ptr, typeof(T)));
            return ptr;
        }

        /// <summary>
        /// Array of structures laid one after another.
        /// </summary>
        public IntPtr Array<T>(IList<T> values) where T : struct
        {
            var size = Marshal.SizeOf<T>();
            var ptr = Alloc(size * values.Count);
            for (var i = 0; i < values.Count; i++)
                Marshal.StructureToPtr(values[i], ptr + i * size, false);
            return ptr;
        }

        /// <summary>
        /// The bytes of a structure whose pointers lead to memory held elsewhere (the caller's copy of a parameter).
        /// </summary>
        public static byte[] StructBytes<T>(T value) where T : struct
        {
            var size = Marshal.SizeOf<T>();
            var ptr = Marshal.AllocHGlobal(size);
            try
            {
                Marshal.StructureToPtr(value, ptr, false);
                var bytes = new byte[size];
                Marshal.Copy(ptr, bytes, 0, size);
                Marshal.DestroyStructure<T>(ptr);
                return bytes;
            }
            finally
            {
                Marshal.FreeHGlobal(ptr);
            }
        }

        public static byte[] Read(IntPtr ptr, int length)
        {
            var bytes = new byte[length];
            if (length > 0)
                Marshal.Copy(ptr, bytes, 0, length);
            return bytes;
        }

        public static byte[] Read(CRYPTOAPI_BLOB blob) => Read(blob.pbData, blob.cbData);

        /// <summary>
        /// A zero-terminated wchar_t string of the platform.
        /// </summary>
        public static unsafe string ReadWide(IntPtr ptr)
        {
            var unit = RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? 2 : 4;
            var length = 0;
            while (unit == 2 ? ((short*)ptr)[length] != 0 : ((int*)ptr)[length] != 0)
                length++;
            return Wide.GetString((byte*)ptr, length * unit);
        }

        public void Dispose()
        {
            foreach (var (ptr, type) in _structs)
                Marshal.DestroyStructure(ptr, type);
            _structs.Clear();
            foreach (var ptr in _blocks)
                Marshal.FreeHGlobal(ptr);
            _blocks.Clear();
        }
    }
}
