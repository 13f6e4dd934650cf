/*
 * Wraps a native char pointer and hands it to Module1.bma on release, either through Dispose or
 * the non-disposing path. GC.KeepAlive keeps the object reachable until that call has returned.
 */
using System;
using System.Runtime.InteropServices;

namespace msclr.interop
{
    class context_node_char : context_node_base, IDisposable
    {
        private unsafe void Release()
        {
            Module1.bma((void*)this._ptr);
            GC.KeepAlive((object)this);
        }
        
        private unsafe void ReleaseOnFinalize()
        {
            Module1.bma((void*)this._ptr);
            GC.KeepAlive((object)this);
        }
        
        /// <summary>
        /// Both branches end in the same bma call on _ptr, so the disposing flag does not change
        /// the result.
        /// </summary>
        protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                Module1.bma((void*)this._ptr);
                GC.KeepAlive((object)this);
            }
            else
            {
                this.ReleaseOnFinalize();
            }
        }
        
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize((object)this);
        }

        unsafe sbyte* _ptr;
    }
}
