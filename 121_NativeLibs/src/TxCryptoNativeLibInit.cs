/*
 * Initializes the native crypto library unless it is already initialized, and routes the library's
 * log messages to the logger supplied by the caller. Dispose deinitializes the library only if
 * this instance was the one that initialized it.
 */
using System;
using System.Text;
using Microsoft.Extensions.Logging;
using NativeLibs.General;
using NativeLibs.Interfaces;
using NativeLibs.Interfaces.CommonObject;
using IxdeTro.Interface.Base;

namespace NativeLibs
{
    internal class TxCryptoNativeLibInit : ITxCryptoLibInit
    {
        /// <summary>
        /// Held in a field so the delegate stays reachable for as long as this object lives,
        /// because the native library keeps it as a callback.
        /// </summary>
        private readonly CryptoNativeDelegate.WriteLogCallback _funcWriteLog;

        private bool _initialized;

        public TxCryptoNativeLibInit(ICrossCryptoInit cryptoInit)
        {
            // The native level integer is cast directly to LogLevel, and if cryptoInit or its
            // Logger is null the message is dropped.
            _funcWriteLog = (_, nLogLevel, message) => cryptoInit?.Logger?.Log((LogLevel)nLogLevel, PtrToStringUtf8(message));
            if (CryptoApi.Tx_CryptoInitialized()) return;
            if (!CryptoApi.Tx_InitializeCrypto(null, IntPtr.Zero, _funcWriteLog, IntPtr.Zero))
                throw new DllNotFoundException();
            _initialized = true;
        }
        public void Dispose()
        {
            // This guard stops Dispose from tearing down a library that this instance did not set
            // up, and it makes a second Dispose call do nothing.
            if (!_initialized) return;
            _initialized = false;
            CryptoApi.Tx_DeinitializeCrypto();
        }

        private static unsafe string PtrToStringUtf8(IntPtr p)
        {
            if (p == IntPtr.Zero)
                return string.Empty;
            // The string is read up to its zero terminator and decoded as UTF-8.
            int len = 0;
            byte* ptr = (byte*)p.ToPointer();
            while (ptr[len] != 0) ++len;
            return Encoding.UTF8.GetString(ptr, len);
        }
    }
}
