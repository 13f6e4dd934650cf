/*
 * Provides a marshalling context that collects objects in _clean_up_list and disposes those that
 * implement IDisposable when the context itself is disposed. context_node_base only carries a
 * static flag set to true.
 */
using System;
using System.Runtime.InteropServices;

namespace msclr.interop
{
  class context_node_base
  {
    public context_node_base()
    {
    }

    public static bool _Needs_Context = true;
  }

  class marshal_context : IDisposable
  {
    public marshal_context()
    {
    }

    private void CleanUp()
    {
      // Items are disposed in list order, and entries that are not IDisposable are skipped.
      foreach (object obj in _clean_up_list)
      {
        IDisposable disposable = obj as IDisposable;
        if (disposable != null)
          disposable.Dispose();
      }
    }

    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      if (disposing)
      {
        CleanUp();
      }
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    internal readonly System.Collections.Generic.LinkedList<object> _clean_up_list = new System.Collections.Generic.LinkedList<object>();
  }
}
