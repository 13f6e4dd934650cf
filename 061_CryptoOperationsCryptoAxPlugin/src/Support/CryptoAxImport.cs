using System.Runtime.InteropServices;

namespace CryptoOperations.CryptoAxPlugin.Support
{
    /// <summary>
    /// Класс импортов из библиотеки
    /// </summary>
    internal class CryptoAxImport
    {
        /// <summary>
        /// Вызов универсального метода с JSON
        /// </summary>
        /// <param name="jsonIn">Входные данные</param>
        /// <param name="jsonInLength">Длина входных данных</param>
        [DllImport("npJalmevoCryptoAX.dll", EntryPoint = "universal_method", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe void UniversalMethod(byte[] jsonIn, int jsonInLength, byte** jsonOut, int* jsonOutLength);

        /// <summary>
        ///  Освобождение блока памяти n буфер
        /// </summary>
        [DllImport("npJalmevoCryptoAX.dll", EntryPoint = "free_buffer", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe void FreeBuffer(byte* ptr);
    }
}
