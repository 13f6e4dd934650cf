using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using EdoHandler.MessageHandler.Common.XmlParser.Interfaces;

namespace EdoHandler.MessageHandler.Common.XmlParser
{
    /// <summary>
    /// Базовый класс обработчика извлечения данных из XML
    /// </summary>
    public abstract class ParsingHandlerBase : IParsingHandler
    {
        protected ParsingHandlerBase()
        { }

        /// <summary>
        /// Целевой путь элемента из XML
        /// </summary>
        public abstract string TargetElementPath { get; }

        /// <inheritdoc/>
        public void ParseElement(XElement element)
        {
            // A ParsingErrorException passes through unwrapped, so its message is not nested
            // twice. Any other exception is wrapped with the element name and the handler type.
            try
            {
                ParseElementBody(element);
            }
            catch (ParsingErrorException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new ParsingErrorException(
                    $"Ошибка при парсинге элемента '{element?.Name?.LocalName}' в обработчике '{this.GetType().Name}'", ex);
            }
        }

        /// <summary>
        /// Получить дочерние элементы по имени тега
        /// </summary>
        protected static IEnumerable<XElement> GetElements(XElement element, string childName)
        {
            // A null element yields an empty sequence, not null. Names match by LocalName, so the
            // namespace is ignored.
            return element == null ? Enumerable.Empty<XElement>() : 
                element.Elements().Where(x => x.Name.LocalName == childName);
        }

        /// <summary>
        /// Получить дочерний элемент по имени тега
        /// </summary>
        protected static XElement GetElement(XElement element, string childName)
        {
            // Returns only the first match. A null element or no match gives null.
            return element?.Elements().FirstOrDefault(x => x.Name.LocalName == childName);
        }

        /// <summary>
        /// Получить атрибут по имени
        /// </summary>
        protected static XAttribute GetAttribute(XElement element, string attributeName)
        {
            return element?.Attributes().FirstOrDefault(x => x.Name.LocalName == attributeName);
        }

        /// <summary>
        /// Получение значения строкового типа из xml-объекта
        /// </summary>
        /// <param name="xObject">XML-объект, из которого требуется получить значение (аттрибут, элемент)</param>
        /// <param name="isRequired">true - значение обязательно, false - не обязательно</param>
        protected string GetValueString(XObject xObject, bool isRequired)
        {
            // XElement.Value joins the text of all descendants. An empty string counts as missing,
            // the same as null.
            var value = (xObject as XElement)?.Value ?? (xObject as XAttribute)?.Value;
            if (!string.IsNullOrEmpty(value))
                return value;

            // An optional empty value comes back as null, never as "".
            if (!isRequired)
                return null;

            throw CreateEmptyValueException(xObject);
        }

        /// <summary>
        /// Получить значение из xml-объекта
        /// </summary>
        /// <param name="xObject">XML-объект, из которого требуется получить значение (аттрибут, элемент)</param>
        /// <param name="castFunc">Функция для приведения строкового значения к типу</param>
        /// <param name="isRequired">true - значение обязательно, false - не обязательно</param>
        private T? GetValue<T>(XObject xObject, Func<string, T?> castFunc, bool isRequired) where T : struct
        {
            // The raw string is trimmed before the cast. For example, " 12 " reaches castFunc as
            // "12". A null from castFunc means the cast failed and raises a ParsingErrorException.
            var value = GetValueString(xObject, isRequired);
            if (value == null)
                return default(T?);

            var result = castFunc(value.Trim());
            if(result != null)
                return result;

            throw CreateCastValueException<T>(xObject);
        }

        private Exception CreateEmptyValueException(XObject xObject)
        {
            var message = xObject is XElement element
                ? $"Отсутствует значение элемента '{element.Name.LocalName}' в обработчике '{this.GetType().Name}'"
                : xObject is XAttribute attribute
                    ? $"Отсутствует значение атрибута '{attribute.Name.LocalName}' в обработчике '{this.GetType().Name}'"
                    : "Обнаружен XObject неизвестного типа";
            return new ParsingErrorException(message);
        }

        private Exception CreateCastValueException<T>(XObject xObject)
        {
            var message = xObject is XElement element
                ? $"Не удалось привести значение '{element.Value}' элемента '{element.Name.LocalName}' к типу '{typeof(T).Name}' в обработчике '{this.GetType().Name}'"
                : xObject is XAttribute attribute
                    ? $"Не удалось привести значение '{attribute.Value}' атрибута '{attribute.Name.LocalName}' к типу '{typeof(T).Name}' в обработчике '{this.GetType().Name}'"
                    : $"Обнаружен XObject неизвестного типа в обработчике '{this.GetType().Name}'";
            return new ParsingErrorException(message);
        }

        /// <summary>
        /// Внедярение тела парсинга элемента
        /// </summary>
        protected abstract void ParseElementBody(XElement element);
    }
}
