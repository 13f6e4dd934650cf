using System;
using System.Runtime.InteropServices;
using System.Text;

namespace NativeLibs.Interfaces.CommonObject
{
    /// <summary>
    /// Обратные вызовы криптоядра и передаваемые в них данные.
    /// </summary>
    public static class CryptoNativeDelegate
    {
        /// <summary>
        /// Сообщение журнала ядра: уровень в значениях LogLevel, текст - строка UTF-8.
        /// </summary>
        public delegate void WriteLogCallback(IntPtr pvArg, int nLogLevel, IntPtr message);

        /// <summary>
        /// Запрос PIN-кода токена; PIN записывается в psPin, результат - был ли он введен.
        /// </summary>
        public delegate bool OnPinRequestCallback(IntPtr pvArg, IntPtr pParams, StringBuilder psPin);

        public enum TokenType
        {
            Default = 0,
            Jacarta = 1
        }

        /// <summary>
        /// Параметры запроса PIN; pCerts - массив из nCertsCount указателей на контексты сертификатов.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct PinRequestParams
        {
            public TokenType nTokenType;
            public IntPtr pCerts;
            public int nCertsCount;
            [MarshalAs(UnmanagedType.Bool)]
            public bool bWrongLastInput;
            public uint nMaxPinLen;
            public int nInputTryLeft;
            public int nMaxTryCount;
        }
    }
}
