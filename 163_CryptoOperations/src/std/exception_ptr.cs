/*
 * Gives the 8-byte native exception_ptr layout managed copy and destroy hooks that forward to
 * Module1 helpers.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using CrtSupport;

namespace std
{
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct exception_ptr
    {
        [SpecialName]
        public static unsafe void CopyConstruct(exception_ptr* target, exception_ptr* source)
        {
            // A null target turns the copy into a no-op, while Destroy forwards any pointer
            // without a check.
            if (target == null)
                return;
            Module1.__ExceptionPtrCopy((void*)target, (void*)source);
        }

        [SpecialName]
        public static unsafe void Destroy(exception_ptr* target)
        {
            Module1.__ExceptionPtrDestroy((void*)target);
        }
    }
}
