/*
 * Copies a managed string into newly allocated unmanaged UTF-16 memory, writes its address through
 * the caller's char**, and keeps the handle in _ip for release through bnq.
 */
using System;
using System.Runtime.InteropServices;

namespace msclr.interop
{
  partial class context_node_wchar : context_node_base, IDisposable
  {
    public unsafe context_node_wchar(char** _to_object, string _from_object)
    {
      // StringToHGlobalUni adds a terminating null. A null string yields IntPtr.Zero, so
      // *_to_object becomes null.
      IntPtr hGlobal = Marshal.StringToHGlobalUni(_from_object);
      this._ip = hGlobal;
      *_to_object = (char*)this._ip.ToPointer();
    }

    private void Release()
    {
      this.bnq();
    }

    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      if (disposing)
      {
        this.bnq();
      }
      else
      {
        this.bnq();
      }
    }

    public void Dispose()
    {
      this.Dispose(true);
      GC.SuppressFinalize(this);
    }

    IntPtr _ip;
  }
}
