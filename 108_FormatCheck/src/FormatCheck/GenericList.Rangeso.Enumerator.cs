/*
 * Adapts a non-generic IEnumerator to IEnumerator<T> by forwarding MoveNext, Reset and Current to
 * the wrapped enumerator and casting each element to T when it is read.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace FormatCheck
{
    internal sealed partial class RangesGenericEnumerator<T> : System.Collections.Generic.IEnumerator<T> {

        /// <summary>
        /// The cast runs on every read, so an element that is not a T throws at this point rather
        /// than during MoveNext.
        /// </summary>
        public T Current { get { return (T)_myArr.Current; } }
        public object Current2 { get { return _myArr.Current; } }

        object IEnumerator.Current { get { return Current2; } }

        public RangesGenericEnumerator(IEnumerator myArr) { _myArr = myArr; }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool MoveNext() { return _myArr.MoveNext(); }
        public void Reset() { _myArr.Reset(); }

        protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
        }

        public void Dispose() {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }
}
