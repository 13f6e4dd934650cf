/*
 * Adapts a managed Stream to a seek/read pair that writes into unmanaged memory, copying each read
 * through a temporary managed array.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;

namespace Cutter
{
  class StreamReader
  {
    public StreamReader(Stream stream)
    {
      this._stream = stream;
    }

    public long seek(long offset, SeekOrigin origin)
    {
      return this._stream.Seek(offset, origin);
    }

    public int read(IntPtr buffer, int offset, int count)
    {
      byte[] array = new byte[count];
      // Stream.Read may fill fewer than count bytes, and res reports how many were filled.
      int res = this._stream.Read(array, 0, count);
      Marshal.Copy(array, 0, new IntPtr(buffer.ToInt64() + offset), array.Length);
      return res;
    }

    private Stream _stream;
  }
}
