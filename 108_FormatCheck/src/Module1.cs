/*
 * Low-level helpers that act on raw native memory through pointers: they count and copy bytes,
 * read strings whose characters live either inline or behind a heap pointer, allocate blocks with
 * a 32-byte aligned path for large sizes, and move owned pointers between slots by nulling the
 * source. Wrappers around Win32 and COM calls turn failures into HRESULT values or raise them
 * through fvm, _com_issue_error or RaiseException. A GCHandle stored as a raw pointer links a
 * native slot to a managed FCRenamer.RenamerImpl; fuo must create it before ful or fum use it, and
 * fun frees it. fvh hooks fvg into AppDomain.AssemblyResolve so that assemblies the runtime cannot
 * find are looked up beside the executing assembly.
 */
using System;

internal partial class Module1
{
    /// <summary>
    /// Returns true for any two arguments without reading either of them.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool fog(std.fs* _Lhs, std.fs* _Rhs)
    {
        return true;
    }

    internal static unsafe std.fs* foh(std.fs* _Arg)
    {
        return _Arg;
    }

    internal static unsafe std.ft* foi(std.ft* _Val)
    {
        return _Val;
    }

    internal static unsafe std.ft* foj(std.ft* _Val)
    {
        return _Val;
    }

    internal static unsafe void fom(std._Container_base0* a, std._Fake_allocator* A_0)
    {
    }

    /// <summary>
    /// Counts the bytes before the first zero byte, so "abc" gives 3 and an empty string gives 0.
    /// </summary>
    internal static unsafe uint foo(sbyte* _First)
    {
        sbyte* _Next = _First;
        // Checking the first byte before the loop keeps an empty string at length 0, because the
        // do-while would otherwise step past the terminator before testing it.
        if (*_First != default(sbyte))
        {
            do
            {
                _Next += 1;
            } while (*_Next != default(sbyte));
        }
        return (uint)_Next - (uint)_First;
    }

    /// <summary>
    /// Measures the zero-terminated text the same way foo does and passes that count to the
    /// three-argument fop overload.
    /// </summary>
    internal static unsafe std.fq* fop(std.fq* a, sbyte* _Ptr)
    {
        sbyte* _End = _Ptr;
        if (*_Ptr != default(sbyte))
        {
            do
            {
                _End += 1;
            } while (*_End != default(sbyte));
        }
        var _Count = (uint)_End - (uint)_Ptr;
        return fop(a, _Ptr, _Count);
    }

    /// <summary>
    /// Returns the address 21 bytes past the start of _Array, typed as a signed byte pointer.
    /// </summary>
    internal static unsafe sbyte* foq(g.fv* _Array)
    {
        return (sbyte*)((byte*)_Array + 21);
    }

    /// <summary>
    /// Writes the decimal digits of _UVal backwards into the bytes just before _RNext and returns a
    /// pointer to the first digit; for 305 it writes '5', '0', '3' and returns the address of '3'.
    /// </summary>
    internal static unsafe sbyte* fos(sbyte* _RNext, uint _UVal)
    {
        var _Uval = _UVal;
        // The do-while runs at least once, so a value of 0 still writes one '0'; adding 48 turns
        // each remainder into its ASCII digit.
        do
        {
            _RNext -= 1;
            *_RNext = (sbyte)(_Uval % 10 + 48);
            _Uval /= 10;
        } while (_Uval > 0);
        return _RNext;
    }

    internal static unsafe std.fs* fot(std.fs* _Arg)
    {
        return _Arg;
    }

    internal static unsafe std.ft._Bxty* fou(std.ft._Bxty* a)
    {
        return a;
    }

    internal static unsafe std._Fake_proxy_ptr_impl* fox(std._Fake_proxy_ptr_impl* a, std._Fake_allocator* A_0, std._Container_base0* A_1)
    {
        return a;
    }

    /// <summary>
    /// Resets the string to an empty inline state: length word (int index 4) 0, capacity word (int
    /// index 5) 15 and a terminating zero in the first byte. Since 15 is below the threshold of 16
    /// used by fpa, fqu and fvf, those readers then take the inline buffer.
    /// </summary>
    internal static unsafe void foy(std.fq* a)
    {
        ((int*)a)[4] = 0;
        ((int*)a)[5] = 15;
        *(sbyte*)a = default(sbyte);
    }

    internal static unsafe void foz(sbyte** _First, sbyte** _Last)
    {
    }

    /// <summary>
    /// Returns where the characters are: while the capacity word at int index 5 is below 16 they
    /// sit inline at the start of the object; from 16 up, the first pointer-sized word holds the
    /// address of a separate buffer.
    /// </summary>
    internal static unsafe sbyte* fpa(std.ft* a)
    {
        sbyte* _Unwrapped = (sbyte*)a;
        if (16 <= ((uint*)a)[5])
        {
            _Unwrapped = (sbyte*)((sbyte**)a)[0];
        }
        return _Unwrapped;
    }

    /// <summary>
    /// Uses memmove, so the source and destination ranges may overlap; returns the destination.
    /// </summary>
    internal static unsafe sbyte* fpb(sbyte* _First1, sbyte* _First2, uint _Count)
    {
        memmove(_First1, _First2, _Count);
        return _First1;
    }

    internal static unsafe uint fpe(std.fs* A_0)
    {
        return uint.MaxValue;
    }

    internal static unsafe std.fs* fpf(std.fr* a)
    {
        return (std.fs*)a;
    }

    internal static unsafe std.fs* fpg(std.fq* a)
    {
        return (std.fs*)a;
    }

    /// <summary>
    /// Returns the pointer whose target value is larger; on a tie it returns _Left.
    /// </summary>
    internal static unsafe uint* fph(uint* _Left, uint* _Right)
    {
        uint* _Ptr1;
        if (*_Left >= *_Right)
        {
            _Ptr1 = _Left;
        }
        else
        {
            _Ptr1 = _Right;
        }
        return _Ptr1;
    }

    /// <summary>
    /// Returns the pointer whose target value is smaller; on a tie it returns _Left.
    /// </summary>
    internal static unsafe uint* fpi(uint* _Left, uint* _Right)
    {
        uint* _Ptr1;
        if (*_Right >= *_Left)
        {
            _Ptr1 = _Left;
        }
        else
        {
            _Ptr1 = _Right;
        }
        return _Ptr1;
    }

    internal static int fpj()
    {
        return int.MaxValue;
    }

    internal static unsafe uint fpk(std.fq* a)
    {
        return 2147483647;
    }

    /// <summary>
    /// Aligned allocation for large blocks: it over-allocates by 35 bytes, rounds the start up to a
    /// multiple of 32, and stores the address of the raw block in the 4 bytes just before the
    /// returned pointer so that the block can be found again.
    /// </summary>
    internal static unsafe void* fpw(uint _Bytes)
    {
        var _Total = _Bytes + 35;
        // With unsigned wraparound, a _Bytes within 35 of uint.MaxValue makes _Total smaller than
        // _Bytes, and that overflow goes to fpv.
        if (_Total <= _Bytes)
        {
            fpv();
        }
        void* _Block = @new(_Total);
        if (_Block != default(void*))
        {
            // Example: a block at 0x1000 gives (0x1000 + 35) & ~31 = 0x1020, and 0x1000 is written
            // at 0x101C. The offset always falls between 4 and 35, so the saved word fits and
            // _Bytes usable bytes remain.
            void* _Ptr = (void*)(((uint)_Block + 35) & ~31u);
            ((uint*)_Ptr)[-1] = (uint)_Block;
            return _Ptr;
        }
        // Reached only when @new returned null; the null return after it is what callers get if
        // that call returns.
        _invalid_parameter_noinfo_noreturn();
        return default(void*);
    }

    internal static unsafe void* fpx(uint _Bytes)
    {
        return @new(_Bytes);
    }

    internal static unsafe void* fpy(uint _Bytes)
    {
        if (_Bytes >= 4096)
        {
            return fpw(_Bytes);
        }
        if (_Bytes != default(uint))
        {
            return @new(_Bytes);
        }
        return default(void*);
    }

    internal static uint fpz(uint _Count)
    {
        return _Count;
    }

    /// <summary>
    /// Applies the same size rule as fpy (4096 and up aligned, 0 gives null) and returns the block
    /// as a byte pointer; the a argument is not read.
    /// </summary>
    internal static unsafe sbyte* fqa(std.fs* a, uint _Count)
    {
        void* _Ptr;
        if (_Count >= 4096)
        {
            _Ptr = fpw(_Count);
        }
        else if (_Count != default(uint))
        {
            _Ptr = @new(_Count);
        }
        else
        {
            _Ptr = default(void*);
        }
        return (sbyte*)_Ptr;
    }

    internal static unsafe sbyte* fqd(sbyte* _Ptr)
    {
        return _Ptr;
    }

    internal static unsafe void* @new(uint _Size, void* _Where)
    {
        return _Where;
    }

    internal static unsafe void* fqe(sbyte** _It)
    {
        return _It;
    }

    internal static unsafe sbyte** fqf(sbyte** _Val)
    {
        return _Val;
    }

    internal static unsafe sbyte** fqg(sbyte** _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Copies the pointer stored at _Val into the slot _Obj.
    /// </summary>
    internal static unsafe void fqh(sbyte** _Obj, sbyte** _Val)
    {
        *(sbyte**)_Obj = *(sbyte**)_Val;
    }

    internal static uint fqj(uint _Len)
    {
        return _Len;
    }

    internal static unsafe sbyte* fql(sbyte** _It)
    {
        return *(sbyte**)_It;
    }

    internal static unsafe void fqm(std._Fake_proxy_ptr_impl* a)
    {
    }

    internal static unsafe std.fs* fqo(std.fs* a)
    {
        return a;
    }

    internal static unsafe void fqq(std.ft._Bxty* a)
    {
    }

    internal static unsafe void fqr(std.ft* a)
    {
    }

    internal static unsafe void fqs(std.fr* a)
    {
    }

    internal static unsafe void fqt(std._Container_base0* a)
    {
    }

    /// <summary>
    /// True when the capacity word at int index 5 is at least 16, the same test fpa uses to decide
    /// that the characters sit behind a pointer.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool fqu(std.ft* a)
    {
        return 16 <= ((uint*)a)[5];
    }

    internal static unsafe std.fs* ltp(std.fr* a)
    {
        return (std.fs*)a;
    }

    internal static unsafe std.fs* ltq(std.fq* a)
    {
        return (std.fs*)a;
    }

    internal static unsafe void fqv(sbyte** _Obj)
    {
    }

    internal static unsafe void fqz(sbyte* _Left, sbyte* _Right)
    {
        *(sbyte*)_Left = *(sbyte*)_Right;
    }

    internal static unsafe boost.optional_ns.in_place_init_t* frd(boost.optional_ns.in_place_init_t* a, boost.optional_ns.in_place_init_t.init_tag A_0)
    {
        return a;
    }

    internal static unsafe boost.optional_ns.in_place_init_if_t* fre(boost.optional_ns.in_place_init_if_t* a, boost.optional_ns.in_place_init_if_t.init_tag A_0)
    {
        return a;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe boost.serialization.version_type* frg(boost.serialization.version_type* a, boost.serialization.version_type* t_)
    {
        *(int*)a = *(int*)t_;
        return a;
    }

    /// <summary>
    /// Sets the first byte of the object to 1.
    /// </summary>
    internal static unsafe void frh(boost.multi_index.detail.scope_guard_impl_base* a)
    {
        *(sbyte*)a = ((sbyte)1);
    }

    /// <summary>
    /// Copies the flag byte from other and then sets other's flag to 1, so the two objects never
    /// both keep the earlier flag value.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe boost.multi_index.detail.scope_guard_impl_base* fri(boost.multi_index.detail.scope_guard_impl_base* a, boost.multi_index.detail.scope_guard_impl_base* other)
    {
        ((byte*)a)[0] = ((byte*)other)[0];
        *(sbyte*)other = ((sbyte)1);
        return a;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe boost.serialization.collection_size_type* frj(boost.serialization.collection_size_type* a, boost.serialization.collection_size_type* t_)
    {
        *(int*)a = *(int*)t_;
        return a;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe boost.multi_index.detail.unbounded_helper* frk(boost.multi_index.detail.unbounded_helper* a, boost.multi_index.detail.unbounded_helper* _0)
    {
        return a;
    }

    internal static unsafe void frm(FormatCheck.Managed.IFCRenamer* a)
    {
    }

    internal static unsafe FormatCheck.Managed.IFCRenamer* frn(FormatCheck.Managed.IFCRenamer* a, FormatCheck.Managed.IFCRenamer* A_0)
    {
        return a;
    }

    /// <summary>
    /// Deletes the object (size 4) only when bit 0 of A_0 is set; in both cases it returns the same
    /// pointer, which must not be used after a deletion.
    /// </summary>
    internal static unsafe void* fro(FormatCheck.Managed.IFCRenamer* a, uint A_0)
    {
        if ((A_0 & 1) != 0)
        {
            delete(a, 4);
        }
        return a;
    }

    /// <summary>
    /// Handles the object as a std.gk and passes it to frw.
    /// </summary>
    internal static unsafe void frq(FormatCheck.Managed.FCRenamer* a)
    {
        frw((std.gk*)a);
    }

    /// <summary>
    /// Move construction: takes the pointer out of _Right, leaves null there and stores the pointer
    /// in a, so one owner holds it at a time.
    /// </summary>
    internal static unsafe FormatCheck.Managed.FCRenamer* frr(FormatCheck.Managed.FCRenamer* a, FormatCheck.Managed.FCRenamer* _Right)
    {
        FormatCheck.Managed.IFCRenamer* _Right_copy = *(FormatCheck.Managed.IFCRenamer**)_Right;
        *(FormatCheck.Managed.IFCRenamer**)_Right = default(FormatCheck.Managed.IFCRenamer*);
        *(FormatCheck.Managed.IFCRenamer**)a = _Right_copy;
        return a;
    }

    /// <summary>
    /// Move assignment: self-assignment is skipped, because nulling _Right first would lose the
    /// pointer; otherwise the taken pointer is handed to fsh for _Left.
    /// </summary>
    internal static unsafe FormatCheck.Managed.FCRenamer* frs(FormatCheck.Managed.FCRenamer* _Left, FormatCheck.Managed.FCRenamer* _Right)
    {
        if (_Left != _Right)
        {
            FormatCheck.Managed.IFCRenamer* _Right_copy = *(FormatCheck.Managed.IFCRenamer**)_Right;
            *(FormatCheck.Managed.IFCRenamer**)_Right = default(FormatCheck.Managed.IFCRenamer*);
            fsh((std.gk*)_Left, _Right_copy);
        }
        return _Left;
    }

    internal static unsafe FormatCheck.Managed.IFCRenamer* frv(std.gk* a)
    {
        return *(FormatCheck.Managed.IFCRenamer**)a;
    }

    internal static unsafe std.go* frx(std.gn* a)
    {
        return (std.go*)a;
    }

    internal static unsafe std.gq* frz(std.gp* a)
    {
        return (std.gq*)a;
    }

    /// <summary>
    /// Same move as frr on the std.gk form: a receives the pointer and _Right is left null.
    /// </summary>
    internal static unsafe std.gk* fsb(std.gk* a, std.gk* _Right)
    {
        var _Right_copy = *(FormatCheck.Managed.IFCRenamer**)_Right;
        *(FormatCheck.Managed.IFCRenamer**)_Right = default(FormatCheck.Managed.IFCRenamer*);
        *(FormatCheck.Managed.IFCRenamer**)a = _Right_copy;
        return a;
    }

    /// <summary>
    /// Same self-checked move assignment as frs, with fsh taking over the pointer.
    /// </summary>
    internal static unsafe std.gk* fsc(std.gk* _Left, std.gk* _Right)
    {
        if (_Left != _Right)
        {
            var _Right_copy = *(FormatCheck.Managed.IFCRenamer**)_Right;
            *(FormatCheck.Managed.IFCRenamer**)_Right = default(FormatCheck.Managed.IFCRenamer*);
            fsh(_Left, _Right_copy);
        }
        return _Left;
    }

    /// <summary>
    /// Moves an FCRenamerImpl pointer out of _Right into a's slot, typed as IFCRenamer, and leaves
    /// _Right null.
    /// </summary>
    internal static unsafe std.gk* fse(std.gk* a, std.gj* _Right)
    {
        var _Right_copy = *(FormatCheck.Managed.FCRenamerImpl**)_Right;
        *(FormatCheck.Managed.FCRenamerImpl**)_Right = default(FormatCheck.Managed.FCRenamerImpl*);
        *(FormatCheck.Managed.IFCRenamer**)a = (FormatCheck.Managed.IFCRenamer*)_Right_copy;
        return a;
    }

    /// <summary>
    /// Release: returns the stored pointer and clears the slot, so the caller now owns it.
    /// </summary>
    internal static unsafe FormatCheck.Managed.FCRenamerImpl* fsf(std.gj* a)
    {
        var _Tmp = *(FormatCheck.Managed.FCRenamerImpl**)a;
        *(FormatCheck.Managed.FCRenamerImpl**)a = default(FormatCheck.Managed.FCRenamerImpl*);
        return _Tmp;
    }

    internal static unsafe std.go* fsg(std.gj* a)
    {
        return (std.go*)a;
    }

    /// <summary>
    /// Release for the IFCRenamer slot: returns the pointer and sets the slot to null.
    /// </summary>
    internal static unsafe FormatCheck.Managed.IFCRenamer* fsi(std.gk* a)
    {
        var _Tmp = *(FormatCheck.Managed.IFCRenamer**)a;
        *(FormatCheck.Managed.IFCRenamer**)a = default(FormatCheck.Managed.IFCRenamer*);
        return _Tmp;
    }

    internal static unsafe std.gq* fsj(std.gk* a)
    {
        return (std.gq*)a;
    }

    internal static unsafe std.gq* fsk(std.gq* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Copies the pointer from _Val2 into a; _Val1 is not read.
    /// </summary>
    internal static unsafe std.gp* fsl(std.gp* a, std._One_then_variadic_args_t _0, std.gq* _Val1, FormatCheck.Managed.IFCRenamer** _Val2)
    {
        *(FormatCheck.Managed.IFCRenamer**)a = *(FormatCheck.Managed.IFCRenamer**)_Val2;
        return a;
    }

    internal static unsafe std.gk* fsm(std.gk* _Val)
    {
        return _Val;
    }

    internal static unsafe std.gj* fsn(std.gj* a, FormatCheck.Managed.FCRenamerImpl* _Ptr)
    {
        *(FormatCheck.Managed.FCRenamerImpl**)a = _Ptr;
        return a;
    }

    internal static unsafe std.go* fso(std.go* _Arg)
    {
        return _Arg;
    }

    internal static unsafe std.gp* fsp(std.gp* a, std._One_then_variadic_args_t _0, std.go* _Val1, FormatCheck.Managed.FCRenamerImpl** _Val2)
    {
        *(FormatCheck.Managed.FCRenamerImpl**)a = *(FormatCheck.Managed.FCRenamerImpl**)_Val2;
        return a;
    }

    /// <summary>
    /// Exchange: stores the value from _New_val in _Val and returns the previous value.
    /// </summary>
    internal static unsafe FormatCheck.Managed.FCRenamerImpl* fsq(FormatCheck.Managed.FCRenamerImpl** _Val, void** _New_val)
    {
        var _Result = *(FormatCheck.Managed.FCRenamerImpl**)_Val;
        *(void**)_Val = *(void**)_New_val;
        return _Result;
    }

    /// <summary>
    /// Exchange on IFCRenamer slots: returns the old pointer after writing the new one.
    /// </summary>
    internal static unsafe FormatCheck.Managed.IFCRenamer* fsr(FormatCheck.Managed.IFCRenamer** _Val, FormatCheck.Managed.IFCRenamer** _New_val)
    {
        var _Result = *(FormatCheck.Managed.IFCRenamer**)_Val;
        *(FormatCheck.Managed.IFCRenamer**)_Val = *(FormatCheck.Managed.IFCRenamer**)_New_val;
        return _Result;
    }

    internal static unsafe FormatCheck.Managed.IFCRenamer* fss(FormatCheck.Managed.IFCRenamer** _Val, void** _New_val)
    {
        var _Result = *(FormatCheck.Managed.IFCRenamer**)_Val;
        *(void**)_Val = *(void**)_New_val;
        return _Result;
    }

    internal static unsafe std.gq* fst(std.gq* a, std.go* _0)
    {
        return a;
    }

    internal static unsafe FormatCheck.Managed.IFCRenamer** fsu(FormatCheck.Managed.IFCRenamer** _Arg)
    {
        return _Arg;
    }

    internal static unsafe std.gn* fsv(std.gn* a, std._Zero_then_variadic_args_t _0, FormatCheck.Managed.FCRenamerImpl** _Val1)
    {
        *(FormatCheck.Managed.FCRenamerImpl**)a = *(FormatCheck.Managed.FCRenamerImpl**)_Val1;
        return a;
    }

    internal static unsafe FormatCheck.Managed.FCRenamerImpl** fsw(FormatCheck.Managed.FCRenamerImpl** _Arg)
    {
        return _Arg;
    }

    internal static unsafe FormatCheck.Managed.FCRenamerImpl** fsx(FormatCheck.Managed.FCRenamerImpl** _Ptr)
    {
        return _Ptr;
    }

    internal static unsafe std.fs* fsy(std.fs* _Arg)
    {
        return _Arg;
    }

    internal static unsafe std.fs* fsz(std.fs* _Arg)
    {
        return _Arg;
    }

    internal static unsafe std.fs* ftb(std.fs* a, std.fs* _Al)
    {
        return a;
    }

    internal static unsafe sbyte* lto(std.ft* a)
    {
        sbyte* _Unwrapped = (sbyte*)a;
        if (16 <= ((uint*)a)[5])
        {
            _Unwrapped = (sbyte*)((sbyte**)a)[0];
        }
        return _Unwrapped;
    }

    /// <summary>
    /// Sets the stored error_info_container pointer to null.
    /// </summary>
    internal static unsafe boost.exception_detail.hx* fte(boost.exception_detail.hx* a)
    {
        boost.exception_detail.error_info_container** _Px = (boost.exception_detail.error_info_container**)a;
        *_Px = (boost.exception_detail.error_info_container*)0;
        return a;
    }

    internal static unsafe boost.exception_detail.error_info_container* ftf(boost.exception_detail.hx* a)
    {
        return *(boost.exception_detail.error_info_container**)a;
    }

    internal static unsafe void ftz(boost.exception_detail.hx* a)
    {
        fty(a);
    }

    internal static unsafe FormatCheck.Managed.SameFolderResolveSetter* fub(FormatCheck.Managed.SameFolderResolveSetter* a, FormatCheck.Managed.SameFolderResolveSetter* A_0)
    {
        return a;
    }

    /// <summary>
    /// True when the first pointers of the two objects differ; fur is its exact negation.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool fui(std.ii* a, std.ii* _Right)
    {
        return !(*(std.gw***)a == *(std.gw***)_Right);
    }

    /// <summary>
    /// Reads the pointer in the first word and returns the address 8 bytes past it.
    /// </summary>
    internal static unsafe std.gw* fuk(std.ii* a)
    {
        return (std.gw*)(*(byte**)a + 8);
    }

    /// <summary>
    /// Turns the raw pointer in the first word back into a GCHandle and returns its Target cast to
    /// RenamerImpl; the handle has to come from fuo and not yet be freed by fun.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe FCRenamer.RenamerImpl ful(ij* a)
    {
        IntPtr _Hold = new IntPtr(*(void**)a);
        System.Runtime.InteropServices.GCHandle _Hold_help = (System.Runtime.InteropServices.GCHandle)_Hold;
        return (FCRenamer.RenamerImpl)_Hold_help.Target;
    }

    /// <summary>
    /// Replaces the managed object referenced by the existing handle with t; the handle value in
    /// the slot stays the same.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe ij* fum(ij* a, FCRenamer.RenamerImpl t)
    {
        IntPtr _Hold = new IntPtr(*(void**)a);
        System.Runtime.InteropServices.GCHandle _Hold_help = (System.Runtime.InteropServices.GCHandle)_Hold;
        _Hold_help.Target = t;
        return a;
    }

    /// <summary>
    /// Frees the GCHandle and nulls the slot, so the managed object is no longer held from this
    /// storage.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe void fun(ij* a)
    {
        IntPtr _Hold = new IntPtr(*(void**)a);
        System.Runtime.InteropServices.GCHandle _Hold_help = (System.Runtime.InteropServices.GCHandle)_Hold;
        _Hold_help.Free();
        *(void**)a = default(void*);
    }

    /// <summary>
    /// Allocates a normal GCHandle with a null target and stores its raw value in the first word;
    /// fum can set a target afterwards.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe ij* fuo(ij* a)
    {
        IntPtr _Hold = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(default(FCRenamer.RenamerImpl));
        *(void**)a = _Hold.ToPointer();
        return a;
    }

    /// <summary>
    /// Subtracts the sum of _Right's two long fields from the sum of a's; for a = {5, 10} and
    /// _Right = {2, 3} it gives 15 - 5 = 10.
    /// </summary>
    internal static unsafe long fup(std.im* a, std.im* _Right)
    {
        return ((long*)a)[1] - ((long*)_Right)[1] - ((long*)_Right)[0] + ((long*)a)[0];
    }

    /// <summary>
    /// Adds the two long fields; fup is the difference of two such sums.
    /// </summary>
    internal static unsafe long fuq(std.im* a)
    {
        return ((long*)a)[1] + ((long*)a)[0];
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool fur(std.ii* a, std.ii* _Right)
    {
        return *(std.gw***)a == *(std.gw***)_Right;
    }

    /// <summary>
    /// The same inline-or-pointer choice as fpa, with the threshold of 16 on the capacity word at
    /// int index 5.
    /// </summary>
    internal static unsafe sbyte* fvf(std.fq* a)
    {
        sbyte* _Unwrapped = (sbyte*)a;
        if (16 <= ((uint*)a)[5])
        {
            _Unwrapped = *(sbyte**)a;
        }
        return _Unwrapped;
    }

    internal static System.Reflection.Assembly fvg(object sender, ResolveEventArgs args)
    {
        string currentDirectory = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
        string name;
        var extension = ".dll";
        var assemblyName = new System.Reflection.AssemblyName(args.Name);
        name = assemblyName.Name;
        string path = System.IO.Path.Combine(currentDirectory, name + extension);
        // Returning null when the file does not exist lets the resolve fail normally instead of
        // raising an error from LoadFrom.
        if (!System.IO.File.Exists(path))
        {
            return null;
        }
        return System.Reflection.Assembly.LoadFrom(path);
    }

    /// <summary>
    /// Adds fvg to AppDomain.AssemblyResolve each time it is called; the a argument is returned
    /// unchanged.
    /// </summary>
    internal static unsafe FormatCheck.Managed.SameFolderResolveSetter* fvh(FormatCheck.Managed.SameFolderResolveSetter* a)
    {
        AppDomain currentDomain = AppDomain.CurrentDomain;
        System.ResolveEventHandler handler = fvg;
        currentDomain.AssemblyResolve += handler;
        return a;
    }

    internal static unsafe void fvi(FormatCheck.Managed.SameFolderResolveSetter* a)
    {
    }

    internal static unsafe void* @new(uint _0, void* _Where, ab.__clr_placement_new_t _2)
    {
        return _Where;
    }

    /// <summary>
    /// Returns values that are 0 or negative as int unchanged; any other value keeps only its low
    /// 16 bits under 0x80070000, so 5 becomes 0x80070005 and 0x12345 becomes 0x80072345.
    /// </summary>
    internal static int HRESULT_FROM_WIN32(uint x)
    {
        uint result;
        if ((int)x <= 0)
        {
            result = x;
        }
        else
        {
            result = ((x & 65535) | 0x80070000);
        }
        return (int)result;
    }

    /// <summary>
    /// Multiplies in 64 bits and writes the product only when it fits in a uint; 65536 * 65536 =
    /// 2^32 overflows, so it returns the error code and leaves *piResult unchanged.
    /// </summary>
    internal static unsafe int fvj(uint* piResult, uint iLeft, uint iRight)
    {
        var ulMultiplicationResult = (ulong)iLeft * iRight;
        if (ulMultiplicationResult > 4294967295uL)
        {
            return -2147024362;
        }
        *piResult = (uint)ulMultiplicationResult;
        return 0;
    }

    /// <summary>
    /// Same checked multiply as fvj: it returns 0 and stores the product on success.
    /// </summary>
    internal static unsafe int fvk(uint* piResult, uint iLeft, uint iRight)
    {
        var ulMultiplicationResult = (ulong)iLeft * iRight;
        if (ulMultiplicationResult > 4294967295uL)
        {
            return -2147024362;
        }
        *piResult = (uint)ulMultiplicationResult;
        return 0;
    }

    /// <summary>
    /// Raises a native exception with the given code and flags and no arguments.
    /// </summary>
    internal static unsafe void fvl(uint dwExceptionCode, uint dwExceptionFlags)
    {
        RaiseException(dwExceptionCode, dwExceptionFlags, default(uint), default(uint*));
    }

    /// <summary>
    /// Only this one code is mapped to AfxThrowMemoryException; every other code goes to
    /// AfxThrowOleException.
    /// </summary>
    internal static void fvm(int hr)
    {
        if (hr == -2147024882)
        {
            AfxThrowMemoryException();
        }
        AfxThrowOleException(hr);
    }

    internal static unsafe void fvo(ATL.CComCriticalSection* a)
    {
    }

    /// <summary>
    /// Initializes the critical section through lpb with two zero arguments; on failure it reads
    /// GetLastError and converts it by the same rule as HRESULT_FROM_WIN32, otherwise it returns 0.
    /// </summary>
    internal static unsafe int fvp(ATL.CComCriticalSection* a)
    {
        int hr = 0;
        if (lpb((_RTL_CRITICAL_SECTION*)a, (uint)0, (uint)0) == 0)
        {
            uint dw = GetLastError();
            uint result;
            if ((int)dw <= 0)
            {
                result = dw;
            }
            else
            {
                result = ((dw & 65535) | 0x80070000);
            }
            hr = (int)result;
        }
        return hr;
    }

    /// <summary>
    /// Deletes the critical section and always reports 0.
    /// </summary>
    internal static unsafe int fvq(ATL.CComCriticalSection* a)
    {
        DeleteCriticalSection((_RTL_CRITICAL_SECTION*)a);
        return 0;
    }

    /// <summary>
    /// Reads the module handle stored 4 bytes into the object.
    /// </summary>
    internal static unsafe HINSTANCE__* fvr(ATL.CAtlBaseModule* a)
    {
        return *(HINSTANCE__**)((byte*)a + 4);
    }

    /// <summary>
    /// Allocates from the heap whose handle is stored 4 bytes into the object, with no flags; fvv
    /// and fvx use the same handle.
    /// </summary>
    internal static unsafe void* fvu(ATL.CWin32Heap* a, uint nBytes)
    {
        return HeapAlloc(*(void**)((byte*)a + 4), (uint)0, nBytes);
    }

    internal static unsafe void fvv(ATL.CWin32Heap* a, void* p)
    {
        // A null p is ignored, so freeing null is a no-op.
        if (p != default(void*))
        {
            HeapFree(*(void**)((byte*)a + 4), (uint)0, p);
        }
    }

    internal static unsafe uint fvx(ATL.CWin32Heap* a, void* p)
    {
        return HeapSize(*(void**)((byte*)a + 4), (uint)0, p);
    }

    /// <summary>
    /// Copy construction: duplicates src's string with fwd; if src was non-null but the copy is
    /// null, allocation failed and it is passed to fvm.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe ATL.CComBSTR* fwc(ATL.CComBSTR* a, ATL.CComBSTR* src)
    {
        char* ptr = fwd(src);
        *(char**)a = ptr;
        if ((*(char**)src == default(char*)) == false && (ptr == default(char*)))
        {
            fvm(-2147024882);
        }
        return a;
    }

    /// <summary>
    /// Duplicates the stored string by byte length, not up to the first zero, so odd byte counts
    /// and embedded zero characters are kept; null yields null.
    /// </summary>
    internal static unsafe char* fwd(ATL.CComBSTR* a)
    {
        var pBuf = *(char**)a;
        if (pBuf == default(char*))
        {
            return default(char*);
        }
        if (pBuf != default(char*))
        {
            var ib = SysStringByteLen(pBuf);
            return SysAllocStringByteLen((sbyte*)*(char**)a, ib);
        }
        return SysAllocStringByteLen(default(sbyte*), default(uint));
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool fwe(ATL.CComBSTR* a)
    {
        return *(char**)a == default(char*);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe ATL.CComVariant* fxl(ATL.CComVariant* a, ATL.CComVariant* varSrc)
    {
        // The type tag is set to 0 before VariantCopy, because VariantCopy clears the destination
        // first and must not treat uninitialized memory as a value to release.
        ushort* vt = (ushort*)a;
        *vt = ((ushort)0);
        int hr = VariantCopy((tagVARIANT*)a, (tagVARIANT*)varSrc);
        // On failure it stores type tag 10 with hr at byte offset 8, so the object holds the error
        // code, and then raises it through fvm.
        if (hr < 0)
        {
            *vt = ((ushort)10);
            uint* scode = (uint*)((byte*)a + 8);
            *scode = (uint)hr;
            fvm(hr);
        }
        return a;
    }

    /// <summary>
    /// Returns VariantCopy's HRESULT without raising; unlike fxl it does not reset the destination,
    /// so a must already hold a valid variant.
    /// </summary>
    internal static unsafe int fxm(ATL.CComVariant* a, tagVARIANT* pSrc)
    {
        return VariantCopy((tagVARIANT*)a, pSrc);
    }

    /// <summary>
    /// Like fxm, but a failure puts the error into a (tag 10, hr at offset 8) and raises it through
    /// fvm.
    /// </summary>
    internal static unsafe void fxn(ATL.CComVariant* a, tagVARIANT* pSrc)
    {
        int hr = VariantCopy((tagVARIANT*)a, pSrc);
        if (hr < 0)
        {
            *(ushort*)a = ((ushort)10);
            *(uint*)((byte*)a + 8) = (uint)hr;
            fvm(hr);
        }
    }

    /// <summary>
    /// Sets ints 0 to 2 to zero, int 3 to 2, and clears the two 16-bit values that follow at bytes
    /// 16 to 19.
    /// </summary>
    internal static unsafe ATL.CNilStringData* fxp(ATL.CNilStringData* a)
    {
        ((int*)a)[0] = 0;
        ((int*)a)[3] = 2;
        ((int*)a)[1] = 0;
        ((int*)a)[2] = 0;
        ((ushort*)a)[8] = ((ushort)0);
        ((ushort*)a)[9] = ((ushort)0);
        return a;
    }

    internal static unsafe void fxq(ATL.CNilStringData* a, ATL.IAtlStringMgr* pMgr)
    {
        *(ATL.IAtlStringMgr**)a = pMgr;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe ATL.CFileTimeSpan* fxr(ATL.CFileTimeSpan* a, ATL.CFileTimeSpan* span)
    {
        *(long*)a = *(long*)span;
        return a;
    }

    internal static int _AfxInitManaged()
    {
        return 0;
    }

    /// <summary>
    /// Passes the field 20 bytes into the object to lpi; arSrc is not read.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe CArchive* fxs(CArchive* a, CArchive* arSrc)
    {
        lpi((ATL.ke*)((byte*)a + 20));
        return a;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe CDumpContext* fxt(CDumpContext* a, CDumpContext* dcSrc)
    {
        return a;
    }

    /// <summary>
    /// Moves the handle value from handle into a and nulls the source, so only one object holds it.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe ATL.CHandle* fxu(ATL.CHandle* a, ATL.CHandle* handle)
    {
        void* tmp = *(void**)handle;
        *(void**)handle = default(void*);
        *(void**)a = tmp;
        return a;
    }

    internal static unsafe void fxv(ATL.CHandle* a, void* handle)
    {
        *(void**)a = handle;
    }

    /// <summary>
    /// Detaches the handle: it returns it and clears the slot without closing it.
    /// </summary>
    internal static unsafe void* fxw(ATL.CHandle* a)
    {
        var tmp = *(void**)a;
        *(void**)a = default(void*);
        return tmp;
    }

    internal static unsafe ATL.CAtlReleaseManagedClassFactories* fyg(ATL.CAtlReleaseManagedClassFactories* a)
    {
        return a;
    }

    /// <summary>
    /// Registers fyj to run at exit through _atexit_m.
    /// </summary>
    internal static unsafe void fyi()
    {
        _atexit_m(&fyj);
    }

    /// <summary>
    /// Moves all three fields (key handle, the uint at index 1 and the pointer at byte 8) from key
    /// into a and clears each of them in key.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe ATL.CRegKey* fyk(ATL.CRegKey* a, ATL.CRegKey* key)
    {
        uint tmp2 = ((uint*)key)[1];
        ATL.CAtlTransactionManager* tmp3 = *(ATL.CAtlTransactionManager**)((byte*)key + 8);
        HKEY__* tmp = *(HKEY__**)key;
        *(HKEY__**)key = default(HKEY__*);
        ((uint*)key)[1] = 0;
        *(ATL.CAtlTransactionManager**)((byte*)key + 8) = default(ATL.CAtlTransactionManager*);
        *(HKEY__**)a = tmp;
        ((uint*)a)[1] = tmp2;
        *(ATL.CAtlTransactionManager**)((byte*)a + 8) = tmp3;
        return a;
    }

    /// <summary>
    /// Detaches the key handle, returns it and zeroes the two fields after it without closing the
    /// key.
    /// </summary>
    internal static unsafe HKEY__* fyl(ATL.CRegKey* a)
    {
        HKEY__** hKeyField = (HKEY__**)a;
        var result = *hKeyField;
        *hKeyField = default(HKEY__*);
        ((uint*)a)[1] = 0;
        ((int*)a)[2] = 0;
        return result;
    }

    /// <summary>
    /// Stores hKey and zeroes the two following fields; any handle held before is overwritten and
    /// not closed.
    /// </summary>
    internal static unsafe void fym(ATL.CRegKey* a, HKEY__* hKey)
    {
        *(HKEY__**)a = hKey;
        ((uint*)a)[1] = 0;
        ((int*)a)[2] = 0;
    }

    /// <summary>
    /// Rejects a null pointer or a structure whose first int is not 44 with the same failure code;
    /// otherwise it zeroes the int at byte 28 and returns the result of initializing the critical
    /// section that starts 4 bytes in.
    /// </summary>
    internal static unsafe int fyo(ATL._ATL_WIN_MODULE70* pWinModule)
    {
        if (pWinModule == default(ATL._ATL_WIN_MODULE70*))
        {
            return -2147024809;
        }
        if (*(int*)pWinModule != 44)
        {
            return -2147024809;
        }
        *(int*)((byte*)pWinModule + 28) = 0;
        return fvp((ATL.CComCriticalSection*)((byte*)pWinModule + 4));
    }

    internal static unsafe ATL.IAtlStringMgr* fyv(ATL.CAtlStringMgr* a)
    {
        return (ATL.IAtlStringMgr*)a;
    }

    internal static void fyw()
    {
    }

    internal static unsafe void fyz(ATL.CAtlStringMgr* a)
    {
    }

    /// <summary>
    /// Calls fyq as part of constructing the initializer; fzb makes the same call.
    /// </summary>
    internal static unsafe ATL.ATLImplementationDetails.CAtlStringMgrStaticInitializer* fza(ATL.ATLImplementationDetails.CAtlStringMgrStaticInitializer* a)
    {
        fyq();
        return a;
    }

    internal static unsafe void fzb()
    {
        fyq();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe std.lm* fze(std.lm* a, std.lm* _0)
    {
        return a;
    }

    internal static unsafe void fzf(std.exception_ptr* a)
    {
        __ExceptionPtrDestroy(a);
    }

    /// <summary>
    /// Copy assignment goes through __ExceptionPtrCopy, which writes _Rhs's exception into a.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe std.exception_ptr* fzg(std.exception_ptr* a, std.exception_ptr* _Rhs)
    {
        __ExceptionPtrCopy(a, _Rhs);
        return a;
    }

    /// <summary>
    /// Stores the first pointer-sized field of _Parent in a, or null when there is no parent.
    /// </summary>
    internal static unsafe void fzj(std._Iterator_base12* a, std._Container_base12* _Parent)
    {
        if (_Parent != default(std._Container_base12*))
        {
            *(void**)a = *(void**)_Parent;
        }
        else
        {
            *(void**)a = default(void*);
        }
    }

    /// <summary>
    /// Negative HRESULTs are passed to _com_issue_error; zero and positive values are ignored.
    /// </summary>
    internal static void gat(int hr)
    {
        if (hr < 0)
        {
            _com_issue_error(hr);
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe _variant_t* gax(_variant_t* a, _variant_t* varSrc)
    {
        // VariantInit runs first so that VariantCopy, which clears its destination, sees an empty
        // variant instead of uninitialized memory.
        VariantInit((tagVARIANT*)a);
        int hr = VariantCopy((tagVARIANT*)a, (tagVARIANT*)varSrc);
        if (hr < 0)
        {
            _com_issue_error(hr);
        }
        return a;
    }

    /// <summary>
    /// Bounds-checked element access: with a count of 3 at int index 1, index 2 returns the
    /// element's address, while 3 or -1 raises a native exception through fvl.
    /// </summary>
    internal static unsafe ushort* gbf(ATL.rx* a, int nIndex)
    {
        if (nIndex >= 0 && nIndex < ((int*)a)[1])
        {
            return *(ushort**)a + nIndex;
        }
        fvl(3221225612, 1);
        return default(ushort*);
    }

    /// <summary>
    /// Frees the buffer if one is present and zeroes all three int fields, leaving the object empty
    /// and reusable.
    /// </summary>
    internal static unsafe void gbg(ATL.rx* a)
    {
        void* _Data = *(void**)a;
        if (_Data != default(void*))
        {
            free(_Data);
            ((int*)a)[0] = 0;
        }
        ((int*)a)[1] = 0;
        ((int*)a)[2] = 0;
    }

    internal static unsafe int gbh(ATL.rx* a)
    {
        return ((int*)a)[1];
    }

    internal static unsafe ATL.rx* gbi(ATL.rx* a)
    {
        ((int*)a)[0] = 0;
        ((int*)a)[1] = 0;
        ((int*)a)[2] = 0;
        return a;
    }

    internal static unsafe void gbn(std.sn* a)
    {
    }

    internal static unsafe void gbo(std.hu* a)
    {
    }

    /// <summary>
    /// Calls gbr with the first uint only when that value is nonzero.
    /// </summary>
    internal static unsafe void gbp(std.sq* a)
    {
        uint _Old_capacity = *(uint*)a;
        if (_Old_capacity != default(uint))
        {
            gbr(_Old_capacity);
        }
    }

    internal static unsafe std.ss* gbq(std.ou* a)
    {
        return (std.ss*)a;
    }

    internal static unsafe std.ss* ltt(std.ou* a)
    {
        return (std.ss*)a;
    }

    /// <summary>
    /// Allocates by the same size rule as fqa and sets the start and last pointers to the new block
    /// and the end pointer to start + _Newcapacity; for 100 bytes, end is start + 100. With 0, all
    /// three become null.
    /// </summary>
    internal static unsafe void gbs(std.ou* a, uint _Newcapacity)
    {
        void* _Newptr;
        var _Mylast = (byte**)((byte*)a + 4);
        var _Myend = (byte**)((byte*)a + 8);
        if (_Newcapacity >= 4096)
        {
            _Newptr = fpw(_Newcapacity);
        }
        else if (_Newcapacity != default(uint))
        {
            _Newptr = @new(_Newcapacity);
        }
        else
        {
            _Newptr = default(void*);
        }
        *(void**)a = _Newptr;
        *(void**)_Mylast = _Newptr;
        *(void**)_Myend = (void*)((byte*)_Newptr + _Newcapacity);
    }

    internal static unsafe std.ss* gbt(std.ss* a, std.ss* _0)
    {
        return a;
    }

    internal static unsafe std.qn* gbu(std.ht* a)
    {
        return (std.qn*)a;
    }

    internal static unsafe std.qn* ltu(std.ht* a)
    {
        return (std.qn*)a;
    }

    /// <summary>
    /// Empty inline state for the 16-bit character form: length 0, capacity 7 and a zero first
    /// character; gca uses 8 as its threshold, so 7 keeps the inline read.
    /// </summary>
    internal static unsafe void gbw(std.ht* a)
    {
        ((int*)a)[4] = 0;
        ((int*)a)[5] = 7;
        *(ushort*)a = ((ushort)0);
    }

    internal static unsafe void gbz(std.hu._Bxty* a)
    {
    }

    /// <summary>
    /// The 16-bit character form of fpa: from a capacity of 8 up, the first word holds the address
    /// of the characters; below that they sit inline.
    /// </summary>
    internal static unsafe char* gca(std.hu* a)
    {
        char* _Unwrapped = (char*)a;
        if (8 <= ((uint*)a)[5])
        {
            _Unwrapped = *(char**)a;
        }
        return _Unwrapped;
    }

    internal static unsafe std.qn* gcb(std.qn* a, std.qn* _0)
    {
        return a;
    }

    /// <summary>
    /// Copies one 16-bit character from _Right to _Left.
    /// </summary>
    internal static unsafe void gcc(char* _Left, char* _Right)
    {
        *(ushort*)_Left = ((ushort)(*(ushort*)_Right));
    }

    internal static unsafe std.ss* gcg(std.tg* a)
    {
        return (std.ss*)a;
    }
}
