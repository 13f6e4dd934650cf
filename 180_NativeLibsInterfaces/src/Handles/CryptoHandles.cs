/*
 * Wraps crypto-core handles in SafeHandle subclasses so that each handle is released once, on
 * dispose or on finalization. Every class treats zero as invalid and releases through
 * CryptoInit.NativeApi. If NativeApi is null at release time, the release reports success without
 * calling native code. Default constructors leave the handle at zero until one is set, and the
 * IntPtr constructors take a handle that was already obtained. SafeLocalAllocHandle is different:
 * it owns HGlobal memory that it allocates itself.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using NativeLibs.Interfaces.Init;

namespace NativeLibs.Interfaces.Handles
{
    /// <summary>
    /// Контекст криптопровайдера (HCRYPTPROV).
    /// </summary>
    public class SafeCryptProvHandle : SafeHandle
    {
        public SafeCryptProvHandle() : base(IntPtr.Zero, true) { }

        /// <summary>
        /// With ownsHandle set to false, SafeHandle skips ReleaseHandle on both dispose and
        /// finalization. Use this for a context that this wrapper must not release.
        /// </summary>
        public SafeCryptProvHandle(IntPtr handle, bool ownsHandle) : base(IntPtr.Zero, ownsHandle)
        {
            // SetHandle does not check the value, so a zero handle gives an invalid wrapper that
            // is never released.
            SetHandle(handle);
        }

        public override bool IsInvalid => handle == IntPtr.Zero;

        /// <summary>
        /// The null-conditional lets a release that runs after NativeApi is cleared succeed without
        /// a native call, instead of throwing NullReferenceException from a finalizer.
        /// </summary>
        protected override bool ReleaseHandle() => CryptoInit.NativeApi?.CryptReleaseContext(handle, 0) ?? true;
    }

    /// <summary>
    /// Ключ (HCRYPTKEY).
    /// </summary>
    public class SafeKeyHandle : SafeHandle
    {
        public SafeKeyHandle() : base(IntPtr.Zero, true) { }

        public SafeKeyHandle(IntPtr handle) : base(IntPtr.Zero, true)
        {
            SetHandle(handle);
        }

        /// <summary>
        /// Пустой ключ для параметров, где ключ не передается.
        /// </summary>
        public static SafeKeyHandle InvalidHandle => new SafeKeyHandle();

        public override bool IsInvalid => handle == IntPtr.Zero;

        protected override bool ReleaseHandle() => CryptoInit.NativeApi?.CryptDestroyKey(handle) ?? true;
    }

    /// <summary>
    /// Объект хэширования (HCRYPTHASH).
    /// </summary>
    public class SafeHashHandle : SafeHandle
    {
        public SafeHashHandle() : base(IntPtr.Zero, true) { }

        public SafeHashHandle(IntPtr handle) : base(IntPtr.Zero, true)
        {
            SetHandle(handle);
        }

        public override bool IsInvalid => handle == IntPtr.Zero;

        protected override bool ReleaseHandle() => CryptoInit.NativeApi?.CryptDestroyHash(handle) ?? true;
    }

    /// <summary>
    /// Криптографическое сообщение (HCRYPTMSG).
    /// </summary>
    public class SafeCryptMsgHandle : SafeHandle
    {
        public SafeCryptMsgHandle() : base(IntPtr.Zero, true) { }

        public SafeCryptMsgHandle(IntPtr handle) : base(IntPtr.Zero, true)
        {
            SetHandle(handle);
        }

        public override bool IsInvalid => handle == IntPtr.Zero;

        protected override bool ReleaseHandle() => CryptoInit.NativeApi?.CryptMsgClose(handle) ?? true;
    }

    /// <summary>
    /// Хранилище сертификатов (HCERTSTORE).
    /// </summary>
    public class StoreHandle : SafeHandle
    {
        public StoreHandle() : base(IntPtr.Zero, true) { }

        public StoreHandle(IntPtr handle) : base(IntPtr.Zero, true)
        {
            SetHandle(handle);
        }

        public override bool IsInvalid => handle == IntPtr.Zero;

        protected override bool ReleaseHandle() => CryptoInit.NativeApi?.CertCloseStore(handle, 0) ?? true;
    }

    /// <summary>
    /// Контекст сертификата (PCCERT_CONTEXT).
    /// </summary>
    public class SafeCertContextHandle : SafeHandle
    {
        public SafeCertContextHandle() : base(IntPtr.Zero, true) { }

        public SafeCertContextHandle(IntPtr handle) : base(IntPtr.Zero, true)
        {
            SetHandle(handle);
        }

        public override bool IsInvalid => handle == IntPtr.Zero;

        /// <summary>
        /// Новый дескриптор со своей ссылкой на тот же контекст.
        /// </summary>
        public static SafeCertContextHandle CreateDuplicateFromHandle(IntPtr handle) =>
            CryptoInit.NativeApi.CertDuplicateCertificateContext(handle);

        /// <summary>
        /// DangerousGetHandle adds no reference, so this wrapper must not be disposed until the
        /// call returns. The result holds its own reference and is released independently.
        /// </summary>
        public SafeCertContextHandle Duplicate() => CreateDuplicateFromHandle(DangerousGetHandle());

        /// <summary>
        /// Each wrapper, duplicates included, frees exactly one reference to the shared context.
        /// </summary>
        protected override bool ReleaseHandle() => CryptoInit.NativeApi?.CertFreeCertificateContext(handle) ?? true;
    }

    /// <summary>
    /// Цепочка сертификатов (PCCERT_CHAIN_CONTEXT).
    /// </summary>
    public class ChainContextHandle : SafeHandle
    {
        public ChainContextHandle() : base(IntPtr.Zero, true) { }

        public ChainContextHandle(IntPtr handle) : base(IntPtr.Zero, true)
        {
            SetHandle(handle);
        }

        public override bool IsInvalid => handle == IntPtr.Zero;

        protected override bool ReleaseHandle() => CryptoInit.NativeApi?.CertFreeCertificateChain(handle) ?? true;
    }

    /// <summary>
    /// Блок неуправляемой памяти процесса.
    /// </summary>
    public class SafeLocalAllocHandle : SafeHandle
    {
        /// <summary>
        /// The allocated block is not zeroed, so callers must write every byte before native code
        /// reads it.
        /// </summary>
        public SafeLocalAllocHandle(int size) : base(IntPtr.Zero, true)
        {
            SetHandle(Marshal.AllocHGlobal(size));
        }

        /// <summary>
        /// A null array throws before anything is allocated, and the block is exactly data.Length
        /// bytes. For example, the string constructor turns "ab" plus its terminator into 6 bytes
        /// on Windows and 12 bytes elsewhere.
        /// </summary>
        public SafeLocalAllocHandle(byte[] data) : this(data.Length)
        {
            Marshal.Copy(data, 0, handle, data.Length);
        }

        /// <summary>
        /// Строка wchar_t с завершающим нулем: UTF-16 в Windows, UTF-32 в остальных системах.
        /// </summary>
        public SafeLocalAllocHandle(string value)
            : this((RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? Encoding.Unicode : Encoding.UTF32).GetBytes(value + '\0'))
        {
        }

        public override bool IsInvalid => handle == IntPtr.Zero;

        protected override bool ReleaseHandle()
        {
            // FreeHGlobal reports no failure, so the release always counts as successful.
            Marshal.FreeHGlobal(handle);
            return true;
        }
    }
}
