using System;

namespace OnlineMkProxy.CommonInterfaces.BaseTypes.Exc
{
    /// <summary>
    /// Список документов пуст
    /// </summary>
    public class ZeroDocumentToLoadException : ArgumentException
    {
        /// <summary>
        /// Исключение о том что список документов пуст
        /// </summary>
        public ZeroDocumentToLoadException(string message): base(message)
        {
        }
    }
}
