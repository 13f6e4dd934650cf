using System.IO;

namespace EdoHandler.MessageHandler.Common.XmlParser.Interfaces
{
    /// <summary>
    /// Интерфейс парсера XML
    /// </summary>
    public interface IXmlParser
    {
        /// <summary>
        /// Извлечение значений из xml по заданным обработчикам
        /// </summary>
        void Parse(Stream xmlContent, params IParsingHandler[] parsingHandlers);

        /// <summary>
        /// Извлечение значений из xml по заданным обработчикам, без корневого элемента в пути
        /// </summary>
        void ParseNotSetRootPathElement(Stream xmlContent, params IParsingHandler[] parsingHandlers);
    }
}
