using System;

namespace CryptoOperations.Interface.Exceptions
{
    /// <summary>
    /// Эксепшн нереализованного метода (например включено по условию компиллирования)
    /// </summary>
    public class UnsupportedException : Exception
    {
        /// <summary>
        /// Derives from Exception directly, not from CryptoException, so it carries no Code.
        /// </summary>
        public UnsupportedException(string message) : base(message) { }
    }
}
