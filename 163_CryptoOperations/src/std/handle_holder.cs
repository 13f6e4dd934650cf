/*
 * Models an 8-byte native holder as two ints with the handle in the second one. Moving transfers
 * both ints and clears the source, and Destroy passes a nonzero handle to Module1.auz.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace std
{
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct handle_holder
    {
        [SpecialName]
        public unsafe static void MoveConstruct(handle_holder* target, handle_holder* source)
        {
            // Clearing the source after the copy leaves a single owner, and destroying the emptied
            // source does nothing because its handle reads zero.
            if (target == null)
                return;
            *(int*)target = 0;
            *((int*)target + 1) = 0;
            *(int*)target = *(int*)source;
            *((int*)target + 1) = *((int*)source + 1);
            *(int*)source = 0;
            *((int*)source + 1) = 0;
        }

        [SpecialName]
        public unsafe static void Destroy(handle_holder* target)
        {
            uint handle = (uint)*((int*)target + 1);
            if (handle == 0U)
                return;
            Module1.auz(handle);
        }
    }
}
