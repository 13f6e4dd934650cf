/*
 * Allocates unmanaged memory for native calls and frees all of it together in Dispose. Every
 * allocation goes through Alloc, which records the pointer and zero-fills the block. AllocStruct
 * also records the type, so Dispose can free the memory the marshaller allocated for the struct's
 * fields before the blocks themselves are freed.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using IxdeTro.Extensions;

namespace IxdeTro.SignHashHelper
{
    /// <summary>
    /// Держит выделенные блоки неуправляемой памяти до Dispose; структуры освобождаются вместе с памятью,
    /// на которую ссылаются их строковые поля.
    /// </summary>
    internal sealed class HeapBlockRetainer : IDisposable
    {
        private readonly List<IntPtr> _blocks = new List<IntPtr>();
        private readonly List<(IntPtr Ptr, Type Type)> _structs = new List<(IntPtr, Type)>();

        /// <summary>
        /// Обнуленный блок размером size.
        /// </summary>
        public IntPtr Alloc(int size)
        {
            var ptr = Marshal.AllocHGlobal(size);
            _blocks.Add(ptr);
            // Zero-fills by copying a new managed array of the same size, which is all zeros.
            Marshal.Copy(new byte[size], 0, ptr, size);
            return ptr;
        }

        public IntPtr AllocBytes(byte[] data)
        {
            var ptr = Alloc(data.Length);
            Marshal.Copy(data, 0, ptr, data.Length);
            return ptr;
        }

        /// <summary>
        /// The appended '\0' terminates the string; with ASCII, "ab" becomes 3 bytes ending in a
        /// zero byte.
        /// </summary>
        public IntPtr AllocString(string value, Encoding encoding) => AllocBytes(encoding.GetBytes(value + '\0'));

        public IntPtr AllocAsciiString(string value) => AllocString(value, Encoding.ASCII);

        /// <summary>
        /// Строка wchar_t с завершающим нулем.
        /// </summary>
        public IntPtr AllocWideString(string value) => AllocBytes(value.EncodeToNativeUnicode());

        public IntPtr AllocStruct<T>(T value) where T : struct
        {
            var ptr = Alloc(Marshal.SizeOf<T>());
            // false because the block is new and zeroed, so there are no old field pointers to
            // free.
            Marshal.StructureToPtr(value, ptr, false);
            _structs.Add((ptr, typeof(T)));
            return ptr;
        }

        public void Dispose()
        {
            // Structures go first, while their blocks still exist, because DestroyStructure reads
            // the field pointers from those blocks.
            foreach (var (ptr, type) in _structs)
                Marshal.DestroyStructure(ptr, type);
            _structs.Clear();

            foreach (var ptr in _blocks)
                Marshal.FreeHGlobal(ptr);
            _blocks.Clear();
        }
    }
}
