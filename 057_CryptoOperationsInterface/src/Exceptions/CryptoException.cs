using System;

namespace CryptoOperations.Interface.Exceptions
{
    /// <summary>
    /// Класс исключения для криптооперации
    /// </summary>
    public class CryptoException : Exception
    {
        /// <summary>
        /// Code is assigned only in this constructor, and its private setter blocks changes from
        /// outside.
        /// </summary>
        public CryptoException(string msg, int code) : base(msg)
        {
            Code = code;
        }

        /// <summary>
        /// Код ошибки
        /// </summary>
        public int Code { get; private set; }
    }
}
