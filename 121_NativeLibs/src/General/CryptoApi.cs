using System;
using NativeLibs.Interfaces;
using NativeLibs.Interfaces.CommonObject;
using NativeLibs.Interfaces.Init;

namespace NativeLibs.General
{
    /// <summary>
    /// Криптоядро и его запуск и остановка. Ядро - замена нативной библиотеки stubs/TxCryptoEngine; при первом
    /// обращении оно подключается в <see cref="CryptoInit.NativeApi"/>, если там еще нет другого.
    /// </summary>
    internal static class CryptoApi
    {
        public static ITxCryptoNativeApi NativeApi => CryptoInit.NativeApi ??= new TxCryptoEngine.CryptoEngine();

        public static bool Tx_CryptoInitialized() => NativeApi.Tx_CryptoInitialized();

        public static bool Tx_InitializeCrypto(string configPath, IntPtr pvArg,
            CryptoNativeDelegate.WriteLogCallback writeLog, IntPtr reserved) =>
            NativeApi.Tx_InitializeCrypto(configPath, pvArg, writeLog, reserved);

        public static void Tx_DeinitializeCrypto() => NativeApi.Tx_DeinitializeCrypto();
    }
}
