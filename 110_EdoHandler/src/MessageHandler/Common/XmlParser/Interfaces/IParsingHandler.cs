using System.Xml.Linq;

namespace EdoHandler.MessageHandler.Common.XmlParser.Interfaces
{
    /// <summary>
    /// Обработчик извлечения данных из XML
    /// </summary>
    public interface IParsingHandler
    {
        /// <summary>
        /// Целевой путь элемента из XML
        /// </summary>
        string TargetElementPath { get; }

        /// <summary>
        /// Выполнение парсинга
        /// </summary>
        /// <param name="element">парсируемый элемент, несет в себе также и объекты детей</param>
        void ParseElement(XElement element);
    }
}
