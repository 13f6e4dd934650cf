using System;

namespace EdoHandler.MessageHandler.Common.XmlParser
{
    /// <summary>
    /// Исключение, которое может возникнуть в результате неудачного парсинга данных из XML
    /// </summary>
    public class ParsingErrorException : Exception
    {
        /// <summary>
        /// ParseElement rethrows this type as is, so handlers can throw it with their own message.
        /// </summary>
        public ParsingErrorException(string message) : base(message)
        { }

        public ParsingErrorException(string message, Exception ex) : base(message, ex)
        { }
    }
}
