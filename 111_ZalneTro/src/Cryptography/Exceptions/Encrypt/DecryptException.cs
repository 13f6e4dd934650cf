using System;

namespace ZalneTro.Cryptography.Exceptions.Encrypt
{
    /// <summary>
    /// Представляет класс для исключения при расшифровании документа
    /// </summary>
    public class DecryptException : Exception
    {
        /// <summary>
        /// There are no document overloads, so messages carry no document type.
        /// </summary>
        public DecryptException() { }
        public DecryptException(string message) : base(message) { }
        public DecryptException(string message, Exception innerException) : base(message, innerException) { }
    }
}
