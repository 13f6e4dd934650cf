using System;
using NativeLibs.Interfaces.CommonObject;
using NativeLibs.Interfaces.Init;

namespace NativeLibs.General
{
    /// <summary>
    /// Запуск и остановка криптоядра, подключенного в <see cref="CryptoInit.NativeApi"/>. Без ядра
    /// инициализация не выполняется.
    /// </summary>
    internal static class CryptoApi
    {
        public static bool Tx_CryptoInitialized() => CryptoInit.NativeApi?.Tx_CryptoInitialized() ?? false;

        public static bool Tx_InitializeCrypto(string configPath, IntPtr pvArg,
            CryptoNativeDelegate.WriteLogCallback writeLog, IntPtr reserved) =>
            CryptoInit.NativeApi?.Tx_InitializeCrypto(configPath, pvArg, writeLog, reserved) ?? false;

        public static void Tx_DeinitializeCrypto() => CryptoInit.NativeApi?.Tx_DeinitializeCrypto();
    }
}
