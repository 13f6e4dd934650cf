/*
 * Connects a native component with managed code. It converts native strings, GUIDs and department
 * values into managed ones, picks a strategy-name string for an incoming document flow, and keeps
 * managed objects reachable from native structures by storing GCHandle values in their first
 * 32-bit word. It also holds the module's load and unload machinery: a reference-counted lock
 * object, exit-callback tables whose begin and end pointers are stored encoded and grown by
 * _atexit_helper under that lock, and a language-support object whose error message is replaced
 * before each load stage, so a failure reports the stage that failed. The handle helpers share one
 * pattern: Create or Copy allocates a handle, Get reads its target, and Free releases it and
 * zeroes the slot. Exit-callback registration only works after InitializeLock has created the lock
 * object; otherwise _atexit_helper returns -1.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;
using System.Text;
using System.Threading;
using Common.Interfaces.Enums;
using Common.Interfaces.Support;
using CommonModule.Interfaces.Config;
using CommonModule.Interfaces.Input;
using MessageBrokerProxy.Converters.Strategy;
using MessageBrokerProxy.Converters.Strategy.Fss;
using MessageBrokerProxy.Enums.Common;
using MessageBrokerProxy.Structs;
using d;

internal partial class Module1
{
	/// <summary>
	/// Encoded pointer one past the last callback in the app-domain exit table.
	/// _initatexit_app_domain sets it equal to __onexitbegin_app_domain, which marks the table as
	/// empty, and each append advances it by one 4-byte entry.
	/// </summary>
	[FixedAddressValueType]
	internal static unsafe delegate*<void>* __onexitend_app_domain;

	/// <summary>
	/// Raw GCHandle value for the lock object; null means no handle is recorded. SetLockObject
	/// clears it, and GetLockHandle turns a non-null value back into a GCHandle.
	/// </summary>
	[FixedAddressValueType]
	internal static unsafe void* lockObjectHandle;

	/// <summary>
	/// Number of outstanding InitializeLock references. AddLockReference resets it to 0 when it
	/// creates a fresh lock object, and ReleaseLockReference calls xr when the count drops back to
	/// exactly 0.
	/// </summary>
	[FixedAddressValueType]
	internal static int lockRefCount;

	/// <summary>
	/// Capacity of the app-domain exit table counted in 4-byte entries, not bytes: it is 32 after
	/// _initatexit_app_domain allocates 128 bytes.
	/// </summary>
	[FixedAddressValueType]
	internal static uint __exit_list_size_app_domain;

	/// <summary>
	/// Encoded start of the app-domain exit table; it must go through DecodePointer before it can
	/// be dereferenced, as _atexit_helper does.
	/// </summary>
	[FixedAddressValueType]
	internal static unsafe delegate*<void>* __onexitbegin_app_domain;

	[FixedAddressValueType]
	internal static Progress nativeInitProgress;

	/// <summary>
	/// Becomes nonzero when DomainUnload starts teardown. It is set with Interlocked.Exchange, so
	/// the teardown body runs at most once until ResetUninitialized clears the flag.
	/// </summary>
	[FixedAddressValueType]
	internal static int isUninitialized;

	[FixedAddressValueType]
	internal static Progress vtablesInitProgress;

	/// <summary>
	/// DomainUnload does nothing while this is 0; ResetInitialized puts it back to 0.
	/// </summary>
	[FixedAddressValueType]
	internal static int isInitialized;

	[FixedAddressValueType]
	internal static Progress perProcessInitProgress;

	[FixedAddressValueType]
	internal static bool isNativeStarted;

	[FixedAddressValueType]
	internal static Progress perAppDomainInitProgress;

	/// <summary>
	/// Exit-table pointers are kept encoded; this is the decoding half of the pair with
	/// EncodePointer, and a value must be decoded before it is used as an address.
	/// </summary>
	[DllImport("KERNEL32.dll", EntryPoint = "DecodePointer")]
	[SecurityCritical]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void* DecodePointer([In][Out] void* _Ptr);

	/// <summary>
	/// Every write of an exit-table begin or end pointer in this class goes through this call, so
	/// any new writer must encode the same way or later decoding yields a wrong address.
	/// </summary>
	[DllImport("KERNEL32.dll", EntryPoint = "EncodePointer")]
	[SecurityCritical]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void* EncodePointer([In][Out] void* _Ptr);

	/// <summary>
	/// The imports from here on bind with ExactSpelling to the exact export names in EntryPoint.
	/// The EntryPoint string, not the C# method name, decides which native function is called, so
	/// renaming a method is harmless but editing an EntryPoint changes the target.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("*", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?_invalid_parameter_noinfo_noreturn@@YAXXZ", ExactSpelling = true, PreserveSig = true, SetLastError = true)]
	internal static extern void _invalid_parameter_noinfo_noreturn();

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("*", CallingConvention = CallingConvention.Cdecl, EntryPoint = "??0?$ManagedHandle@VIContentInfo@Support@Common@@@msclr@@QAE@PAVIContentInfo@Support@Common@@@Z", ExactSpelling = true, PreserveSig = true, SetLastError = true)]
	internal unsafe static extern msclr.ag* ConstructContentInfoHandle(msclr.ag* p0, CommonNative.Structs.ContentInfo* p1);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("*", CallingConvention = CallingConvention.StdCall, EntryPoint = "_CxxThrowException", ExactSpelling = true, PreserveSig = true, SetLastError = true)]
	internal unsafe static extern void _CxxThrowException(void* p0, _s__ThrowInfo* p1);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern void delete(void* p0, uint p1);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("*", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?__std_exception_copy@@YAXPAU__std_exception_data@@PAU1@@Z", ExactSpelling = true, PreserveSig = true, SetLastError = true)]
	internal unsafe static extern void __std_exception_copy(__std_exception_data* p0, __std_exception_data* p1);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("*", CallingConvention = CallingConvention.Cdecl, EntryPoint = "??1?$ManagedHandle@VIContentInfo@Support@Common@@@msclr@@QAE@XZ", ExactSpelling = true, PreserveSig = true, SetLastError = true)]
	internal unsafe static extern void DestructContentInfoHandle(sbyte* p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern void* @new(uint p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("*", CallingConvention = CallingConvention.Cdecl, EntryPoint = "memmove", ExactSpelling = true, PreserveSig = true, SetLastError = true)]
	internal unsafe static extern void* memmove(void* p0, void* p1, uint p2);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern void ReleaseBlock(void* p0, uint p1);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("*", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?__std_exception_destroy@@YAXPAU__std_exception_data@@@Z", ExactSpelling = true, PreserveSig = true, SetLastError = true)]
	internal unsafe static extern void __std_exception_destroy(__std_exception_data* p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("*", CallingConvention = CallingConvention.ThisCall, EntryPoint = "??0?$ManagedHandle@VIContentInfo@Support@Common@@@msclr@@QAE@ABV?$ManagedHandle@VIContentInfo@Support@Common@@@0@@Z", ExactSpelling = true, PreserveSig = true, SetLastError = true)]
	internal unsafe static extern CommonNative.Structs.ContentInfo* CopyConstructContentInfo(CommonNative.Structs.ContentInfo* p0, CommonNative.Structs.ContentInfo* p1);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("*", CallingConvention = CallingConvention.ThisCall, EntryPoint = "??4?$ManagedHandle@VIContentInfo@Support@Common@@@msclr@@QAEAAV012@ABV?$ManagedHandle@VIContentInfo@Support@Common@@@1@@Z", ExactSpelling = true, PreserveSig = true, SetLastError = true)]
	internal unsafe static extern CommonNative.Structs.ContentInfo* AssignContentInfo(CommonNative.Structs.ContentInfo* p0, CommonNative.Structs.ContentInfo* p1);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("*", CallingConvention = CallingConvention.ThisCall, EntryPoint = "??0?$ManagedHandle@VIContentInfo@Support@Common@@@msclr@@QAE@P6AXPAVIContentInfo@Support@Common@@@Z@Z", ExactSpelling = true, PreserveSig = true, SetLastError = true)]
	internal unsafe static extern CommonNative.Structs.ContentInfo* ConstructContentInfoFromDeleter(CommonNative.Structs.ContentInfo* p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("*", CallingConvention = CallingConvention.ThisCall, EntryPoint = "?SupportFinalizeSupport@?$ManagedHandle@VIContentInfo@Support@Common@@@msclr@@ABE?AXXZ", ExactSpelling = true, PreserveSig = true, SetLastError = true)]
	internal unsafe static extern void FinalizeContentSupport(CommonNative.Structs.ContentInfo* p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("?", CallingConvention = CallingConvention.Cdecl, EntryPoint = "??4?$ManagedHandle@VIContentInfo@Support@Common@@@msclr@@QAEAAV012@PAVIContentInfo@Support@Common@@@Z", ExactSpelling = true, PreserveSig = true, SetLastError = true)]
	internal unsafe static extern CommonNative.Structs.ContentInfo* AssignContentInfoPointer(CommonNative.Structs.ContentInfo* p0, msclr.ag* p1);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("*", CallingConvention = CallingConvention.Cdecl, EntryPoint = "__CxxQueryExceptionSize", ExactSpelling = true, PreserveSig = true, SetLastError = true)]
	internal unsafe static extern int __CxxQueryExceptionSize();

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("*", CallingConvention = CallingConvention.Cdecl, EntryPoint = "__CxxDetectRethrow", ExactSpelling = true, PreserveSig = true, SetLastError = true)]
	internal unsafe static extern int __CxxDetectRethrow(void* p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("*", CallingConvention = CallingConvention.Cdecl, EntryPoint = "__CxxUnregisterExceptionObject", ExactSpelling = true, PreserveSig = true, SetLastError = true)]
	internal unsafe static extern void __CxxUnregisterExceptionObject(void* p0, int p1);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("*", CallingConvention = CallingConvention.Cdecl, EntryPoint = "__CxxExceptionFilter", ExactSpelling = true, PreserveSig = true, SetLastError = true)]
	internal unsafe static extern int __CxxExceptionFilter(void* p0, void* p1, int p2, void* p3);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern void delete(void* p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("*", CallingConvention = CallingConvention.Cdecl, EntryPoint = "__CxxRegisterExceptionObject", ExactSpelling = true, PreserveSig = true, SetLastError = true)]
	internal unsafe static extern int __CxxRegisterExceptionObject(void* p0, void* p1);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("*", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?__std_type_info_compare@@YAHPAU__std_type_info_data@@0@Z", ExactSpelling = true, PreserveSig = true, SetLastError = true)]
	internal unsafe static extern int __std_type_info_compare(__std_type_info_data* p0, __std_type_info_data* p1);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("*", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?_com_issue_error@@YAXJ@Z", ExactSpelling = true, PreserveSig = true, SetLastError = true)]
	internal static extern void IssueComError();

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("*", CallingConvention = CallingConvention.ThisCall, EntryPoint = "?SupportCreateNativeContentSupport@?$ManagedHandle@VIContentInfo@Support@Common@@@msclr@@ABEXW4ConstructType@23@@Z", ExactSpelling = true, PreserveSig = true, SetLastError = true)]
	internal unsafe static extern CommonNative.Structs.ContentInfo* CreateNativeContentSupport(CommonNative.Structs.ContentInfo* p0, [MarshalAs(UnmanagedType.U1)] bool p1);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("?", CallingConvention = CallingConvention.Cdecl, EntryPoint = "__FrameUnwindFilter", ExactSpelling = true, PreserveSig = true, SetLastError = true)]
	internal unsafe static extern int __FrameUnwindFilter(_EXCEPTION_POINTERS* p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("*", CallingConvention = CallingConvention.Cdecl, EntryPoint = "__current_exception_context", ExactSpelling = true, PreserveSig = true, SetLastError = true)]
	internal unsafe static extern void** __current_exception_context();

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("*", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?terminate@@YAXXZ", ExactSpelling = true, PreserveSig = true, SetLastError = true)]
	internal static extern void terminate();

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("*", CallingConvention = CallingConvention.Cdecl, EntryPoint = "__current_exception", ExactSpelling = true, PreserveSig = true, SetLastError = true)]
	internal unsafe static extern void** __current_exception();

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern void* _getFiberPtrId();

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("*", CallingConvention = CallingConvention.Cdecl, EntryPoint = "_cexit", ExactSpelling = true, PreserveSig = true, SetLastError = true)]
	internal static extern void _cexit();

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("*", CallingConvention = CallingConvention.StdCall, EntryPoint = "Sleep", ExactSpelling = true, PreserveSig = true, SetLastError = true)]
	internal static extern void Sleep(uint p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("*", CallingConvention = CallingConvention.Cdecl, EntryPoint = "abort", ExactSpelling = true, PreserveSig = true, SetLastError = true)]
	internal static extern void abort();

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern void __security_init_cookie();

    /// <summary>
    /// Copies gm into fw; InitializeGlobal2 to InitializeGlobal5 do the same for hk, iv, ma and ni.
    /// </summary>
    internal unsafe static void InitializeGlobal1()
    {
        fw = gm;
    }

    /// <summary>
    /// Strict less-than on the 32-bit integer at byte offset 56 of each DocumentForCreate, usable
    /// as a sort comparator; equal keys give false in both directions. Example: keys 3 and 7 give
    /// true for (3, 7) and false for (7, 3).
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IsDocumentLess(DocumentForCreate* a, DocumentForCreate* other)
    {
        return *(int*)((IntPtr)a + 56) < *(int*)((IntPtr)other + 56);
    }

    /// <summary>
    /// Reads a native string whose length is at offset 16 and capacity at offset 20. When the
    /// capacity is 16 or more, the first field points to heap text; otherwise the text sits inline
    /// at offset 0. Example: length 5 with capacity 15 reads 5 inline bytes, while capacity 31
    /// follows the pointer. Bytes are decoded as windows-1251, one byte per char.
    /// </summary>
    internal unsafe static string ToManagedString(std.ae* s)
    {
        uint num = *(uint*)((IntPtr)s + 16);
        // A zero length returns string.Empty before the buffer pointer is even resolved.
        if (num == 0)
        {
            return string.Empty;
        }
        uint num2 = num;
        sbyte* ptr = (sbyte*)s;
        if (16u <= *(uint*)((IntPtr)s + 20))
        {
            ptr = *(sbyte**)s;
        }
        return new string(ptr, 0, (int)num2, Encoding.GetEncoding("windows-1251"));
    }

    /// <summary>
    /// Only fss maps across; every other native department becomes DepartmentType.none.
    /// ToNativeDepartment is not the inverse for non-fss values, because it sends none to
    /// rosreestr.
    /// </summary>
    internal static DepartmentType ToManagedDepartment(UnifiedFormat.Departments.DepartmentType_Barier.DepartmentType nativeDepart)
    {
        if (nativeDepart == UnifiedFormat.Departments.DepartmentType_Barier.DepartmentType.fss)
        {
            return DepartmentType.fss;
        }
        return DepartmentType.none;
    }

    /// <summary>
    /// The first 32-bit word of the msclr.ag wrapper holds a GCHandle value. It is converted back
    /// to a handle and its Target is cast to IContentInfo, which throws InvalidCastException for a
    /// target of another type. The handle must not yet have been freed.
    /// </summary>
    [SecuritySafeCritical]
    internal unsafe static IContentInfo GetContentInfo(msclr.ag* a)
    {
        IntPtr value = new IntPtr(*(int*)a);
        return (IContentInfo)((GCHandle)value).Target;
    }

    /// <summary>
    /// Frees the GCHandle, then writes 0 into the slot so the wrapper no longer carries the freed
    /// value. A second call would pass a zero handle value, which GCHandle rejects with an
    /// exception.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal unsafe static void FreeContentInfoHandle(msclr.ag* a)
    {
        IntPtr value = new IntPtr(*(int*)a);
        ((GCHandle)value).Free();
        *(int*)a = 0;
    }

    /// <summary>
    /// Uses the same handle-in-first-word lookup as GetContentInfo, but for an ICryptoData target.
    /// </summary>
    [SecuritySafeCritical]
    internal unsafe static ICryptoData GetCryptoData(msclr.af* a)
    {
        IntPtr value = new IntPtr(*(int*)a);
        return (ICryptoData)((GCHandle)value).Target;
    }

    /// <summary>
    /// Uses the same free-then-zero sequence as FreeContentInfoHandle.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal unsafe static void FreeCryptoDataHandle(msclr.af* a)
    {
        IntPtr value = new IntPtr(*(int*)a);
        ((GCHandle)value).Free();
        *(int*)a = 0;
    }

    internal unsafe static void DestroyAllocator(std.ak* a)
    {
    }

    internal unsafe static void DestroyStringBuffer(std.al._Bxty* a)
    {
    }

    /// <summary>
    /// Returns int.MaxValue as a fixed length limit, whatever the string holds.
    /// </summary>
    internal unsafe static uint GetStringMaxSize(std.ae* a)
    {
        return 2147483647u;
    }

    /// <summary>
    /// Copies the one 32-bit position word from s into a and returns a, so the result is the
    /// destination that was passed in.
    /// </summary>
    internal unsafe static boost.container.ah* CopyIterator(boost.container.ah* a, boost.container.an* s)
    {
        *(int*)a = *(int*)s;
        return a;
    }

    /// <summary>
    /// Returns a 32-byte-aligned block. It over-allocates by 35 bytes (31 of alignment slack plus 4
    /// for a back pointer), rounds the address up to a multiple of 32, and stores the raw block
    /// pointer in the 4 bytes just below the aligned address. Example: block 0x1004 plus 35 is
    /// 0x1027, masked to 0x1020; the raw pointer goes to 0x101C, still inside the block.
    /// </summary>
    internal unsafe static void* AllocateAligned(uint _Bytes)
    {
        uint num = _Bytes + 35;
        // Unsigned wrap check: if _Bytes + 35 overflows, the sum is no larger than _Bytes and pb
        // is called. Example: _Bytes 0xFFFFFFF0 wraps to 0x13.
        if (num <= _Bytes)
        {
            pb();
        }
        void* block = @new(num);
        // A null result from @new goes to _invalid_parameter_noinfo_noreturn; the return null
        // after it is reached only if that call comes back.
        if (block != null)
        {
            void* aligned = (void*)(((uint)block + 35) & 0xFFFFFFE0u);
            *(int*)((IntPtr)aligned - 4) = (int)block;
            return aligned;
        }
        _invalid_parameter_noinfo_noreturn();
        return null;
    }

    internal unsafe static void delete(void* A_0, void* A_1, h.__clr_placement_new_t A_2)
    {
    }

    internal unsafe static void delete(void* A_0, void* A_1, boost_container_new_t A_2)
    {
    }

    internal unsafe static void InitializeGlobal2()
    {
        hk = gm;
    }

    internal unsafe static void DestroyContainer(boost.container.ai* a)
    {
        rc((boost.container.aq*)a);
    }

    /// <summary>
    /// Sends fss to fss and every other managed value, including none, to rosreestr.
    /// </summary>
    internal static UnifiedFormat.Departments.DepartmentType_Barier.DepartmentType ToNativeDepartment(DepartmentType managedDepart)
    {
        if (managedDepart == DepartmentType.fss)
        {
            return UnifiedFormat.Departments.DepartmentType_Barier.DepartmentType.fss;
        }
        return UnifiedFormat.Departments.DepartmentType_Barier.DepartmentType.rosreestr;
    }

    /// <summary>
    /// Copying allocates a fresh GCHandle to the same target instead of sharing r's handle value.
    /// Each wrapper then owns its own handle and must be freed separately, and freeing one leaves
    /// the other valid.
    /// </summary>
    [SpecialName]
    internal unsafe static msclr.ag* CopyContentInfoHandle(msclr.ag* a, msclr.ag* r)
    {
        IntPtr value = new IntPtr(*(int*)r);
        GCHandle gCHandle = (GCHandle)value;
        value = (IntPtr)GCHandle.Alloc(gCHandle.Target);
        *(int*)a = (int)value.ToPointer();
        return a;
    }

    /// <summary>
    /// Allocates a normal GCHandle for t and stores its value in the first word of a. The object
    /// stays reachable from native code until FreeContentInfoHandle releases the handle.
    /// </summary>
    internal unsafe static msclr.ag* CreateContentInfoHandle(msclr.ag* a, IContentInfo t)
    {
        IntPtr intPtr = (IntPtr)GCHandle.Alloc(t);
        *(int*)a = (int)intPtr.ToPointer();
        return a;
    }

    /// <summary>
    /// Frees the buffer pointer at offset 0 only when the word at offset 8 is nonzero; with 0
    /// there, nothing is freed.
    /// </summary>
    internal unsafe static void DestroyStorage(boost.container.ax* a)
    {
        if (*(int*)((IntPtr)a + 8) != 0)
        {
            delete((void*)*(int*)a);
        }
    }

    internal unsafe static boost.container.ce* CopyIterator(boost.container.ce* a, boost.container.cf* s)
    {
        *(int*)a = *(int*)s;
        return a;
    }

    /// <summary>
    /// Binary search over 48-byte elements in [first, last), ordered by the std.ae string at the
    /// start of each element. It finds the first element whose string compares greater than key and
    /// writes that address to b. The caller's first word is moved forward in place during the
    /// search, and if no element is greater the result equals last.
    /// </summary>
    internal unsafe static boost.container.cf* UpperBound(boost.container.dtl.am* a, boost.container.cf* b, boost.container.cf* first, boost.container.cf* last, std.ae* key)
    {
        // Element count, not bytes: a 240-byte range gives 5.
        uint num = (uint)((*(int*)last - *(int*)first) / 48);
        if (num > 0)
        {
            uint num2;
            do
            {
                // Probes the middle element. Example: with num 5, num2 is 2 and the probe is the
                // element at index 2 from first.
                num2 = num >> 1;
                int num3 = (int)num2 * 48 + *(int*)first;
                // key sorts before the probe, so the answer is at or before it; only the lower
                // num2 elements remain.
                if (CompareStrings(key, (std.ae*)num3) < 0)
                {
                    num = num2;
                    continue;
                }
                *(int*)first = num3 + 48;
                // Otherwise first has moved just past the probe. uint.MaxValue - num2 + num wraps
                // around to num - num2 - 1, for example 5 - 2 - 1 = 2 elements left.
                num = uint.MaxValue - num2 + num;
            }
            while (num > 0);
        }
        *(int*)b = *(int*)first;
        return b;
    }

    /// <summary>
    /// Finds each string's text with the same inline-or-heap rule as ToManagedString (capacity 16
    /// or more means heap) and passes text and length of both strings to rn, a first. UpperBound
    /// treats a negative result as a sorting before _Right.
    /// </summary>
    internal unsafe static int CompareStrings(std.ae* a, std.ae* _Right)
    {
        uint num = *(uint*)((IntPtr)_Right + 16);
        sbyte* ptr = (sbyte*)_Right;
        if (16u <= *(uint*)((IntPtr)_Right + 20))
        {
            ptr = *(sbyte**)_Right;
        }
        uint num2 = *(uint*)((IntPtr)a + 16);
        sbyte* ptr2 = (sbyte*)a;
        if (16u <= *(uint*)((IntPtr)a + 20))
        {
            ptr2 = *(sbyte**)a;
        }
        return rn(ptr2, num2, ptr, num);
    }

    /// <summary>
    /// Assigns a pair of strings stored 24 bytes apart, one at offset 0 and one at offset 24. For
    /// each half, identical source and destination addresses leave that string untouched; otherwise
    /// qe is called on the destination and then rd copies from the source, in that order.
    /// </summary>
    internal unsafe static boost.container.dtl.aw* AssignStringPair(boost.container.dtl.aw* a, boost.container.dtl.aw* p)
    {
        if (a != p)
        {
            qe((std.ae*)a);
            rd((std.ae*)a, (std.ae*)p);
        }
        std.ae* ptr = (std.ae*)((IntPtr)a + 24);
        std.ae* ptr2 = (std.ae*)((IntPtr)p + 24);
        if (ptr != ptr2)
        {
            qe(ptr);
            rd(ptr, ptr2);
        }
        return a;
    }

    /// <summary>
    /// Frees the pointer in the first word when it is nonzero. Unlike the ax, at, au and av
    /// overloads, it tests the pointer itself rather than a word at offset 8.
    /// </summary>
    internal unsafe static void DestroyStorage(boost.container.dtl.ch* a)
    {
        uint num = *(uint*)a;
        if (num != 0)
        {
            delete((void*)num);
        }
    }

    /// <summary>
    /// Chooses a strategy name from the document-flow type. Type 2 goes to GetErrorStrategy, 6 and
    /// 7 to the first- and second-transaction rules, and 8 to GetStrategyWithoutShow. Any other
    /// flow type returns an empty string, which is also how every helper reports that no strategy
    /// applies. The detector pointer is passed along but never read by the helpers.
    /// </summary>
    internal unsafe static string DetectFssStrategy(FssStrategyDetecter* a, int docFlowType, int tranType, InputStrategy strategy)
    {
        switch (docFlowType)
        {
            case 2:
                return GetErrorStrategy(a, tranType, strategy);
            case 6:
                return GetStrategyForFirstTran(a, tranType, strategy);
            case 7:
                return GetStrategyForSecondTran(a, tranType, strategy);
            case 8:
                return GetStrategyWithoutShow(a, tranType, strategy);
            default:
                return "";
        }
    }

    /// <summary>
    /// Only notShowToUser together with transaction type 1 yields ErrorInputTrans; for example,
    /// showToUser with type 1 returns an empty string.
    /// </summary>
    internal unsafe static string GetErrorStrategy(FssStrategyDetecter* a, int tranType, InputStrategy strategy)
    {
        if (strategy != InputStrategy.notShowToUser || tranType != 1)
        {
            return "";
        }
        return StrategyNameConfig.ErrorInputTrans;
    }

    /// <summary>
    /// For notShowToUser, transaction types 1 to 4 all give InputTransWithShowUser; for showToUser,
    /// only type 1 gives OutTransWithShowUser. Example: showToUser with type 2 is empty here but
    /// gives OutTransWithShowUser in GetStrategyForSecondTran.
    /// </summary>
    internal unsafe static string GetStrategyForFirstTran(FssStrategyDetecter* a, int tranType, InputStrategy strategy)
    {
        if (strategy == InputStrategy.notShowToUser)
        {
            switch (tranType)
            {
                case 1:
                case 2:
                case 3:
                case 4:
                    return StrategyNameConfig.InputTransWithShowUser;
                default:
                    return "";
            }
        }
        if (strategy == InputStrategy.showToUser && tranType == 1)
        {
            return StrategyNameConfig.OutTransWithShowUser;
        }
        return "";
    }

    /// <summary>
    /// Same rules as GetStrategyForFirstTran, except that the showToUser case matches transaction
    /// type 2 instead of 1.
    /// </summary>
    internal unsafe static string GetStrategyForSecondTran(FssStrategyDetecter* a, int tranType, InputStrategy strategy)
    {
        if (strategy == InputStrategy.notShowToUser)
        {
            switch (tranType)
            {
                case 1:
                case 2:
                case 3:
                case 4:
                    return StrategyNameConfig.InputTransWithShowUser;
                default:
                    return "";
            }
        }
        if (strategy == InputStrategy.showToUser && tranType == 2)
        {
            return StrategyNameConfig.OutTransWithShowUser;
        }
        return "";
    }

    /// <summary>
    /// Returns the NotShowUser names. notShowToUser accepts only types 1 and 2, so type 3 is empty
    /// here unlike in the other flows, and showToUser accepts only type 2.
    /// </summary>
    internal unsafe static string GetStrategyWithoutShow(FssStrategyDetecter* a, int tranType, InputStrategy strategy)
    {
        if (strategy == InputStrategy.notShowToUser)
        {
            switch (tranType)
            {
                case 1:
                case 2:
                    return StrategyNameConfig.InputTransWithNotShowUser;
                default:
                    return "";
            }
        }
        if (strategy == InputStrategy.showToUser && tranType == 2)
        {
            return StrategyNameConfig.OutTransWithNotShowUser;
        }
        return "";
    }

    /// <summary>
    /// Any department other than fss returns an empty string before the flow type is examined. For
    /// fss, the StrategyDetecter pointer is reinterpreted as FssStrategyDetecter and passed on.
    /// </summary>
    internal unsafe static string DetectStrategy(StrategyDetecter* a, UnifiedFormat.Departments.DepartmentType_Barier.DepartmentType depart, int docFlowType, int tranType, InputStrategy strategy)
    {
        if (depart != UnifiedFormat.Departments.DepartmentType_Barier.DepartmentType.fss)
        {
            return "";
        }
        return DetectFssStrategy((FssStrategyDetecter*)a, docFlowType, tranType, strategy);
    }

    internal unsafe static void delete(void* A_0, void* A_1, i.__clr_placement_new_t A_2)
    {
    }

    internal unsafe static void InitializeGlobal3()
    {
        iv = gm;
    }

    internal unsafe static void DestroyRefCount(std._Ref_count_base* A_0)
    {
    }

    /// <summary>
    /// Always returns null, whatever type_info is asked for.
    /// </summary>
    internal unsafe static void* GetDeleter(std._Ref_count_base* A_0, type_info* A_1)
    {
        return null;
    }

    internal unsafe static void DestroyMessageBroker(MessageBrokerProxy.Interfaces.IMessageBroker* A_0)
    {
    }

    /// <summary>
    /// Returns the destination unchanged; nothing is read from A_1.
    /// </summary>
    internal unsafe static MessageBrokerProxy.Interfaces.IMessageBroker* AssignMessageBroker(MessageBrokerProxy.Interfaces.IMessageBroker* a, MessageBrokerProxy.Interfaces.IMessageBroker* A_1)
    {
        return a;
    }

    /// <summary>
    /// Reads the word at offset 4 and passes it to sg only when it is nonzero, so an empty holder
    /// is a no-op. The std.cm overload below behaves identically.
    /// </summary>
    internal unsafe static void ReleaseShared(std.co* A_0)
    {
        uint num = *(uint*)((IntPtr)A_0 + 4);
        if (num != 0)
        {
            sg(num);
        }
    }

    internal unsafe static void ReleaseShared(std.cm* A_0)
    {
        uint num = *(uint*)((IntPtr)A_0 + 4);
        if (num != 0)
        {
            sg(num);
        }
    }

    /// <summary>
    /// Uses the same free-then-zero sequence as FreeContentInfoHandle.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal unsafe static void FreeMessageBrokerHandle(msclr.cn* a)
    {
        IntPtr value = new IntPtr(*(int*)a);
        ((GCHandle)value).Free();
        *(int*)a = 0;
    }

    /// <summary>
    /// The MessageBrokerImpl object sits 12 bytes into the block at _Pmem. Only that embedded
    /// object is handed to to; the block itself is not freed here.
    /// </summary>
    internal unsafe static void DestroyMessageBrokerImpl(std.cp* _Pmem)
    {
        to((MessageBrokerProxy.Impl.MessageBrokerImpl*)((IntPtr)_Pmem + 12));
    }

    /// <summary>
    /// Uses the same copy behaviour as CopyContentInfoHandle: a new, separately owned handle to the
    /// same target.
    /// </summary>
    [SpecialName]
    internal unsafe static msclr.cn* CopyMessageBrokerHandle(msclr.cn* a, msclr.cn* r)
    {
        IntPtr value = new IntPtr(*(int*)r);
        GCHandle gCHandle = (GCHandle)value;
        value = (IntPtr)GCHandle.Alloc(gCHandle.Target);
        *(int*)a = (int)value.ToPointer();
        return a;
    }

    internal unsafe static void delete(void* A_0, void* A_1, g.__clr_placement_new_t A_2)
    {
    }

    internal unsafe static void InitializeGlobal4()
    {
        ma = gm;
    }

    internal unsafe static void DestroyException(std.exception* A_0)
    {
    }

    /// <summary>
    /// Each DestroyCallable overload reinterprets its argument and forwards it: dd and dl go to ul,
    /// de and dk to uk, dg and dj to uj, and dh and di to ui.
    /// </summary>
    internal unsafe static void DestroyCallable(std.dd* A_0)
    {
        ul((std.dl*)A_0);
    }

    internal unsafe static void DestroyCallable(std.de* A_0)
    {
        uk((std.dk*)A_0);
    }

    internal unsafe static void DestroyCallable(std.dg* A_0)
    {
        uj((std.dj*)A_0);
    }

    internal unsafe static void DestroyCallable(std.dh* A_0)
    {
        ui((std.di*)A_0);
    }

    internal unsafe static void DestroyCallable(std.di* A_0)
    {
        ui(A_0);
    }

    internal unsafe static void DestroyCallable(std.dj* A_0)
    {
        uj(A_0);
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal unsafe static void FreeStringHandle(msclr.df* a)
    {
        IntPtr value = new IntPtr(*(int*)a);
        ((GCHandle)value).Free();
        *(int*)a = 0;
    }

    /// <summary>
    /// Copying allocates a new handle to the same string, so the copy must be freed on its own with
    /// FreeStringHandle.
    /// </summary>
    [SpecialName]
    internal unsafe static msclr.df* CopyStringHandle(msclr.df* a, msclr.df* r)
    {
        IntPtr value = new IntPtr(*(int*)r);
        GCHandle gCHandle = (GCHandle)value;
        value = (IntPtr)GCHandle.Alloc(gCHandle.Target);
        *(int*)a = (int)value.ToPointer();
        return a;
    }

    internal unsafe static void DestroyCallable(std.dk* A_0)
    {
        uk(A_0);
    }

    internal unsafe static void DestroyCallable(std.dl* A_0)
    {
        ul(A_0);
    }

    /// <summary>
    /// The target is cast to MessageBroker.Interfaces.IMessageBroker, not the MessageBrokerProxy
    /// interface named in the native-side helpers above, so the stored object must implement the
    /// former or the cast throws.
    /// </summary>
    [SecuritySafeCritical]
    internal unsafe static MessageBroker.Interfaces.IMessageBroker GetMessageBroker(msclr.cn* a)
    {
        IntPtr value = new IntPtr(*(int*)a);
        return (MessageBroker.Interfaces.IMessageBroker)((GCHandle)value).Target;
    }

    [SecuritySafeCritical]
    internal unsafe static string GetString(msclr.df* a)
    {
        IntPtr value = new IntPtr(*(int*)a);
        return (string)((GCHandle)value).Target;
    }

    /// <summary>
    /// Frees the object only when _Dealloc is true, passing its size to the sized delete: 8 bytes
    /// here and for ds, 12 for dt and 16 for du. With false, the memory is left to its owner.
    /// </summary>
    internal unsafe static void DeleteCallableImpl(std.dr* A_0, [MarshalAs(UnmanagedType.U1)] bool _Dealloc)
    {
        if (_Dealloc)
        {
            delete(A_0, 8u);
        }
    }

    /// <summary>
    /// The stored callable starts 4 bytes after the object; dr, ds, dt and du all use the same
    /// offset.
    /// </summary>
    internal unsafe static void* GetCallableStorage(std.dr* A_0)
    {
        return (byte*)A_0 + 4;
    }

    internal unsafe static void DeleteCallableImpl(std.ds* A_0, [MarshalAs(UnmanagedType.U1)] bool _Dealloc)
    {
        if (_Dealloc)
        {
            delete(A_0, 8u);
        }
    }

    internal unsafe static void* GetCallableStorage(std.ds* A_0)
    {
        return (byte*)A_0 + 4;
    }

    internal unsafe static void DeleteCallableImpl(std.dt* A_0, [MarshalAs(UnmanagedType.U1)] bool _Dealloc)
    {
        if (_Dealloc)
        {
            delete(A_0, 12u);
        }
    }

    internal unsafe static void* GetCallableStorage(std.dt* A_0)
    {
        return (byte*)A_0 + 4;
    }

    internal unsafe static void DeleteCallableImpl(std.du* A_0, [MarshalAs(UnmanagedType.U1)] bool _Dealloc)
    {
        if (_Dealloc)
        {
            delete(A_0, 16u);
        }
    }

    internal unsafe static void* GetCallableStorage(std.du* A_0)
    {
        return (byte*)A_0 + 4;
    }

    /// <summary>
    /// Hands tq the region 4 bytes in, the same address GetCallableStorage returns for du.
    /// </summary>
    internal unsafe static void DestroyCallableImpl(std.du* A_0)
    {
        tq((MessageBrokerProxy.Impl.o.__l2.cv*)((IntPtr)A_0 + 4));
    }

    /// <summary>
    /// This and the next two helpers return null unconditionally.
    /// </summary>
    internal unsafe static type_info* GetNullTypeInfo()
    {
        return null;
    }

    internal unsafe static InputContainerInfoMessage* GetNullInputContainerInfo()
    {
        return null;
    }

    internal unsafe static TransBuildInfo* GetNullTransBuildInfo()
    {
        return null;
    }

    internal unsafe static void InitializeGlobal5()
    {
        ni = gm;
    }

    internal unsafe static void DestroyContainer(boost.container.bk* A_0)
    {
        xf((boost.container.ar*)A_0);
    }

    internal unsafe static void DestroyContainer(boost.container.bn* A_0)
    {
        xh((boost.container.ap*)A_0);
    }

    /// <summary>
    /// Uses the same offset-8 test as the ax overload; the au and av overloads below are identical.
    /// </summary>
    internal unsafe static void DestroyStorage(boost.container.at* A_0)
    {
        if (*(int*)((IntPtr)A_0 + 8) != 0)
        {
            delete((void*)*(int*)A_0);
        }
    }

    internal unsafe static void DestroyStorage(boost.container.au* A_0)
    {
        if (*(int*)((IntPtr)A_0 + 8) != 0)
        {
            delete((void*)*(int*)A_0);
        }
    }

    internal unsafe static void DestroyStorage(boost.container.av* A_0)
    {
        if (*(int*)((IntPtr)A_0 + 8) != 0)
        {
            delete((void*)*(int*)A_0);
        }
    }

    /// <summary>
    /// Exception filter. The first field of the exception pointers is the exception record, whose
    /// first 32-bit field is compared with a fixed code; any other code returns 0 and changes no
    /// state. A matching record is published as the current exception, along with the context
    /// pointer from offset 4, and then terminate is called.
    /// </summary>
    [SecurityPermission(SecurityAction.Assert, UnmanagedCode = true)]
    [SecurityCritical]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    internal unsafe static int FilterCxxException(_EXCEPTION_POINTERS* pExPtrs)
    {
        EHExceptionRecord* ptr = *(EHExceptionRecord**)pExPtrs;
        if (*(int*)ptr != -529697949)
        {
            return 0;
        }
        *(int*)__current_exception() = (int)ptr;
        *(int*)__current_exception_context() = *(int*)((IntPtr)pExPtrs + 4);
        terminate();
        return 0;
    }

    /// <summary>
    /// Returns the boxed GCHandle for lockObjectHandle, or null when none is recorded, so callers
    /// must test for null before unboxing.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal unsafe static ValueType GetLockHandle()
    {
        if (lockObjectHandle != null)
        {
            IntPtr value = new IntPtr(lockObjectHandle);
            return GCHandle.FromIntPtr(value);
        }
        return null;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal unsafe static void SetLockObject(object value)
    {
        lockObjectHandle = null;
        xp(value);
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IsLockCreated()
    {
        return xq() != null;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal unsafe static void AddLockReference()
    {
        if (!IsLockCreated())
        {
            SetLockObject(new object());
            lockRefCount = 0;
        }
        lockRefCount++;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal unsafe static void ReleaseLockReference()
    {
        lockRefCount--;
        if (lockRefCount == 0)
        {
            xr();
        }
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal unsafe static void EnterLock()
    {
        Monitor.Enter(xq());
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal unsafe static void ExitLock()
    {
        Monitor.Exit(xq());
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool TryEnterLock()
    {
        bool result = false;
        if (IsLockCreated())
        {
            EnterLock();
            result = true;
        }
        return result;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool TryExitLock()
    {
        bool result = false;
        if (IsLockCreated())
        {
            ExitLock();
            result = true;
        }
        return result;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool InitializeLock()
    {
        AddLockReference();
        return IsLockCreated();
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal unsafe static void ReleaseLock()
    {
        ReleaseLockReference();
    }

    /// <summary>
    /// Appends func to an exit-callback table described by three caller-owned values: its capacity
    /// in 4-byte entries and its encoded begin and end pointers. The pointers are decoded on entry
    /// and re-encoded only after a successful append, all under the module lock. Returns 0 when
    /// func was stored, and -1 when func is null, the lock object does not exist, or memory ran
    /// out.
    /// </summary>
    [SecurityCritical]
    internal unsafe static int _atexit_helper(delegate*<void> func, uint* __pexit_list_size, delegate*<void>** __ponexitend_e, delegate*<void>** __ponexitbegin_e)
    {
        // Stays null unless the append completes; the return code is decided from it.
        delegate*<void> registered = null;
        if (func == null)
        {
            return -1;
        }
        if (TryEnterLock())
        {
            try
            {
                try
                {
                    delegate*<void>* begin = (delegate*<void>*)DecodePointer(*__ponexitbegin_e);
                    delegate*<void>* end = (delegate*<void>*)DecodePointer(*__ponexitend_e);
                    // Bytes in use; shifting right by 2 turns bytes into entries, since each
                    // function pointer takes 4 bytes.
                    int usedBytes = (int)((byte*)end - (byte*)begin);
                    // Grows only when the table is full, that is, used entries are at least the
                    // capacity. Example: capacity 32 with 128 bytes used gives 31 < 32, so it
                    // grows.
                    if (*__pexit_list_size - 1 < ((uint)usedBytes >> 2))
                    {
                        try
                        {
                            // Grows by the current byte size, capped at 2048 bytes, and raises the
                            // capacity by the matching entry count, capped at 512. Examples: 32
                            // entries in 128 bytes become 64 entries in 256 bytes, and 1024
                            // entries in 4096 bytes become 1536 in 6144.
                            uint currentBytes = *__pexit_list_size * 4;
                            uint growBytes = currentBytes < 2048u ? currentBytes : 2048u;
                            IntPtr block = Marshal.ReAllocHGlobal(new IntPtr(begin), new IntPtr((int)(currentBytes + growBytes)));
                            // ReAllocHGlobal may move the block, so end is rebuilt from the new
                            // base plus the saved byte offset before begin is replaced.
                            end = (delegate*<void>*)((byte*)block.ToPointer() + usedBytes);
                            begin = (delegate*<void>*)block.ToPointer();
                            uint listSize = *__pexit_list_size;
                            uint growEntries = 512u < listSize ? 512u : listSize;
                            *__pexit_list_size = listSize + growEntries;
                        }
                        catch (OutOfMemoryException)
                        {
                            // Fallback after a failed large grow: it tries again for only 4 more
                            // entries (16 bytes). If this also throws, the outer catch absorbs it,
                            // the stored pointers stay as they were, and the result is -1.
                            IntPtr block = Marshal.ReAllocHGlobal(new IntPtr(begin), new IntPtr((int)(*__pexit_list_size * 4 + 16)));
                            end = (delegate*<void>*)((byte*)block.ToPointer() + ((byte*)end - (byte*)begin));
                            begin = (delegate*<void>*)block.ToPointer();
                            *__pexit_list_size = *__pexit_list_size + 4;
                        }
                    }
                    *end = func;
                    // Advances end one 4-byte entry past the new callback.
                    end = (delegate*<void>*)((byte*)end + 4);
                    registered = func;
                    *__ponexitbegin_e = (delegate*<void>*)EncodePointer(begin);
                    *__ponexitend_e = (delegate*<void>*)EncodePointer(end);
                }
                catch (OutOfMemoryException)
                {
                }
            }
            finally
            {
                // Running in finally releases the monitor even when a reallocation throws.
                TryExitLock();
            }
        }
        return (registered != null) ? 0 : (-1);
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal unsafe static int _initatexit_m()
    {
        int result = 0;
        if (InitializeLock())
        {
            IntPtr intPtr = Marshal.AllocHGlobal(128);
            np = (delegate*<void>*)EncodePointer(intPtr.ToPointer());
            nt = np;
            nq = 32u;
            result = 1;
        }
        return result;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal unsafe static int _initatexit_app_domain()
    {
        if (InitializeLock())
        {
            IntPtr intPtr = Marshal.AllocHGlobal(128);
            __onexitbegin_app_domain = (delegate*<void>*)EncodePointer(intPtr.ToPointer());
            // Begin and end hold the same encoded value, which marks the table as empty; both
            // decode to the same address in _atexit_helper.
            __onexitend_app_domain = __onexitbegin_app_domain;
            __exit_list_size_app_domain = 32u;
        }
        return 1;
    }

    /// <summary>
    /// Used when cleanup after a failed load itself throws; the exception carries both the original
    /// failure and the later one.
    /// </summary>
    internal static void ThrowNestedModuleLoadException(Exception innerException, Exception nestedException)
    {
        throw new ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
    }

    internal static void ThrowModuleLoadException(string errorMessage)
    {
        throw new ModuleLoadException(errorMessage);
    }

    internal static void ThrowModuleLoadException(string errorMessage, Exception innerException)
    {
        throw new ModuleLoadException(errorMessage, innerException);
    }

    /// <summary>
    /// Adds the handler to ModuleUninitializer's list; RegisterUnloadEvents registers DomainUnload
    /// through it.
    /// </summary>
    internal static void RegisterModuleUninitializer(EventHandler handler)
    {
        ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
    }

    /// <summary>
    /// Copies the native GUID field by field: a 32-bit value at offset 0, 16-bit values at offsets
    /// 4 and 6, then single bytes at offsets 8 to 15, in the order the Guid(uint, ushort, ushort,
    /// eight bytes) constructor takes them.
    /// </summary>
    [SecuritySafeCritical]
    internal unsafe static Guid ToManagedGuid(_GUID* guid)
    {
        Guid result = new Guid((uint)(*(int*)guid), *(ushort*)((IntPtr)guid + 4), *(ushort*)((IntPtr)guid + 6), *(byte*)((IntPtr)guid + 8), *(byte*)((IntPtr)guid + 9), *(byte*)((IntPtr)guid + 10), *(byte*)((IntPtr)guid + 11), *(byte*)((IntPtr)guid + 12), *(byte*)((IntPtr)guid + 13), *(byte*)((IntPtr)guid + 14), *(byte*)((IntPtr)guid + 15));
        return result;
    }

    /// <summary>
    /// Returns false while __scrt_native_dllmain_reason is 0 or 1, and true for any other value.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool __scrt_is_safe_for_managed_code()
    {
        uint num = __scrt_native_dllmain_reason;
        switch (num)
        {
            case 0u:
            case 1u:
                return false;
            default:
                return true;
        }
    }

    /// <summary>
    /// Ignores cookie, passes a boxed int to GC.KeepAlive and returns 0.
    /// </summary>
    [SecuritySafeCritical]
    internal unsafe static int KeepAliveCallback(void* cookie)
    {
        GC.KeepAlive((object)2147483647);
        return 0;
    }

    [SecuritySafeCritical]
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IsNativeInitializationNeeded()
    {
        return (yi() && !oa) || (yj() && !oh && __scrt_current_native_startup_state == __scrt_native_startup_state.uninitialized);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IsAppDomainInitialized()
    {
        return ny;
    }

    /// <summary>
    /// This and the reset helpers below each return one flag or progress field to its starting
    /// value and touch nothing else.
    /// </summary>
    internal unsafe static void ResetInitialized()
    {
        isInitialized = 0;
    }

    internal unsafe static void ResetUninitialized()
    {
        isUninitialized = 0;
    }

    internal unsafe static void ResetNativeStarted()
    {
        isNativeStarted = false;
    }

    internal unsafe static void ResetPerAppDomainProgress()
    {
        perAppDomainInitProgress = Progress.Unloaded;
    }

    internal unsafe static void ResetPerProcessProgress()
    {
        perProcessInitProgress = Progress.Unloaded;
    }

    internal unsafe static void ResetNativeProgress()
    {
        nativeInitProgress = Progress.Unloaded;
    }

    internal unsafe static void ResetVtablesProgress()
    {
        vtablesInitProgress = Progress.Unloaded;
    }

    /// <summary>
    /// Sets this stage's error message before calling ym, so a failure in ym leaves that message as
    /// the text GetErrorMessage returns.
    /// </summary>
    [SecuritySafeCritical]
    internal unsafe static void InitializeDefaultDomain(LanguageSupport* a)
    {
        SetErrorMessage((ek*)a, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
        ym();
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal unsafe static void RegisterUnloadEvents(LanguageSupport* a)
    {
        SetErrorMessage((ek*)a, "The C++ module failed to load during registration for the unload events.\n");
        RegisterModuleUninitializer(DomainUnload);
    }

    [SecurityCritical]
    internal static void RunAppExitCallbacks()
    {
        _app_exit_callback();
    }

    /// <summary>
    /// Runs _exit_callback and clears oa. When oe is set, it also calls _cexit, returns the native
    /// startup state to uninitialized and clears oe, so that part runs once per setting of oe. oh
    /// is cleared in every case, and the result is always 0.
    /// </summary>
    [SecurityCritical]
    internal unsafe static int RunExitCallbacks(void* cookie)
    {
        _exit_callback();
        oa = false;
        if (oe)
        {
            _cexit();
            __scrt_current_native_startup_state = __scrt_native_startup_state.uninitialized;
            oe = false;
        }
        oh = false;
        return 0;
    }

    /// <summary>
    /// Runs teardown at most once: isInitialized must be nonzero and this call must win the
    /// Interlocked.Exchange on isUninitialized. It decrements ob and runs the app exit callbacks;
    /// zd is called only when that decrement brought ob to 0. Example: ob going from 2 to 1 skips
    /// zd, from 1 to 0 calls it.
    /// </summary>
    [SecurityCritical]
    [PrePrepareMethod]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    internal static void DomainUnload(object A_0, EventArgs A_1)
    {
        if (isInitialized != 0 && Interlocked.Exchange(ref isUninitialized, 1) == 0)
        {
            bool flag = Interlocked.Decrement(ref ob) == 0;
            RunAppExitCallbacks();
            if (flag)
            {
                zd();
            }
        }
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    internal unsafe static void Cleanup(LanguageSupport* a, Exception innerException)
    {
        try
        {
            bool flag = Interlocked.Decrement(ref ob) == 0;
            RunAppExitCallbacks();
            if (flag)
            {
                zd();
            }
        }
        catch (Exception nestedException)
        {
            ThrowNestedModuleLoadException(innerException, nestedException);
        }
        catch
        {
            ThrowNestedModuleLoadException(innerException, null);
        }
    }

    /// <summary>
    /// Allocates the error-message handle in the first word. This must come before SetErrorMessage,
    /// which dereferences that handle, and DestroyLanguageSupport frees it.
    /// </summary>
    [SecurityCritical]
    internal unsafe static LanguageSupport* ConstructLanguageSupport(LanguageSupport* a)
    {
        AllocateErrorMessage((ek*)a);
        return a;
    }

    [SecurityCritical]
    internal unsafe static void DestroyLanguageSupport(LanguageSupport* a)
    {
        FreeErrorMessage((ek*)a);
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    internal unsafe static void InitializeLanguageSupport(LanguageSupport* a)
    {
        bool flag = false;
        RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            SetErrorMessage((ek*)a, "The C++ module failed to load.\n");
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
            }
            finally
            {
                Interlocked.Increment(ref ob);
                flag = true;
            }
            za(a);
        }
        catch (Exception innerException)
        {
            // Cleanup runs only if ob was incremented. If Cleanup itself fails, it throws a nested
            // exception and the ModuleLoadException below is never reached.
            if (flag)
            {
                Cleanup(a, innerException);
            }
            ThrowModuleLoadException(GetErrorMessage((ek*)a), innerException);
        }
        catch
        {
            if (flag)
            {
                Cleanup(a, null);
            }
            ThrowModuleLoadException(GetErrorMessage((ek*)a), null);
        }
    }

    /// <summary>
    /// Reads the current message from the handle in the first word; the result is null if nothing
    /// has been set since AllocateErrorMessage.
    /// </summary>
    [SecuritySafeCritical]
    internal unsafe static string GetErrorMessage(ek* a)
    {
        IntPtr value = new IntPtr(*(int*)a);
        return (string)((GCHandle)value).Target;
    }

    /// <summary>
    /// Replaces the handle's target in place. The handle value in the first word does not change,
    /// so switching stage messages needs no free or reallocation.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal unsafe static ek* SetErrorMessage(ek* a, string t)
    {
        IntPtr value = new IntPtr(*(int*)a);
        GCHandle handle = (GCHandle)value;
        handle.Target = t;
        return a;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal unsafe static void FreeErrorMessage(ek* a)
    {
        IntPtr value = new IntPtr(*(int*)a);
        ((GCHandle)value).Free();
        *(int*)a = 0;
    }

    /// <summary>
    /// Allocates a handle with a null target, so SetErrorMessage can later change the target
    /// without allocating.
    /// </summary>
    [SecuritySafeCritical]
    [DebuggerStepThrough]
    internal unsafe static ek* AllocateErrorMessage(ek* a)
    {
        IntPtr intPtr = (IntPtr)GCHandle.Alloc(null);
        *(int*)a = (int)intPtr.ToPointer();
        return a;
    }

    /// <summary>
    /// Handle of the module that defines ThisModule; ResolveMethodPointer resolves its tokens
    /// against this module.
    /// </summary>
    [DebuggerStepThrough]
    internal static ModuleHandle GetThisModuleHandle()
    {
        return typeof(ThisModule).Module.ModuleHandle;
    }

    /// <summary>
    /// Treats the value of methodToken as a metadata method token of this module, not as a callable
    /// address. It resolves the token to a RuntimeMethodHandle and returns that method's native
    /// entry point. A token this module cannot resolve makes ResolveMethodHandle throw.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal unsafe static delegate*<void*> ResolveMethodPointer(delegate*<void*> methodToken)
    {
        ModuleHandle moduleHandle = GetThisModuleHandle();
        RuntimeMethodHandle runtimeMethodHandle = moduleHandle.ResolveMethodHandle((int)methodToken);
        IntPtr functionPointer = runtimeMethodHandle.GetFunctionPointer();
        return (delegate*<void*>)functionPointer.ToPointer();
    }
}
