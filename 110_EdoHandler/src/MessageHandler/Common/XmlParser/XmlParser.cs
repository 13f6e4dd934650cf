/*
 * Streams XML with XmlReader and walks elements depth-first, keeping a slash-joined path of local
 * names for the current element. When that path equals a handler's TargetElementPath, the
 * element's subtree is loaded into an XDocument and handed to that handler, and the walk does not
 * descend into it. Other elements are descended into. Parse starts the path with the root name
 * ("Root/Child"), while ParseNotSetRootPathElement starts it empty, so the same child is matched
 * as "Child". Comments, whitespace and processing instructions are dropped by the reader settings.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using EdoHandler.MessageHandler.Common.XmlParser.Interfaces;

namespace EdoHandler.MessageHandler.Common.XmlParser
{
    /// <summary>
    /// Класс по извлечению данных из XML
    /// </summary>
    public class XmlParser : IXmlParser
    {
        /// <inheritdoc/>
        public void Parse(Stream xmlContent, params IParsingHandler[] parsingHandlers)
        {
            using var reader = XmlReader.Create(xmlContent, new XmlReaderSettings
            {
                IgnoreComments = true,
                IgnoreWhitespace = true,
                IgnoreProcessingInstructions = true
            });

            // MoveToContent positions the reader on the first content node, and handlers run only
            // if that node is a start element.
            reader.MoveToContent();
            if (reader.IsStartElement())
            {
                // добавляем в список тех тэгов, которые у нас уже обработаны
                var elementChain = new List<string> { reader.LocalName };

                ParseElementRecursive(reader, elementChain, parsingHandlers);
            }
        }

        /// <summary>
        /// Извлечение значений из xml по заданным обработчикам, без корневого элемента в пути
        /// </summary>
        public void ParseNotSetRootPathElement(Stream xmlContent, params IParsingHandler[] parsingHandlers)
        {
            using var reader = XmlReader.Create(xmlContent, new XmlReaderSettings
            {
                IgnoreComments = true,
                IgnoreWhitespace = true,
                IgnoreProcessingInstructions = true
            });

            reader.MoveToContent();
            if (reader.IsStartElement())
            {
                // With an empty chain the root's own path is "", and a child B of the root is
                // matched as "B".
                var elementChain = new List<string>();
                
                ParseElementRecursive(reader, elementChain, parsingHandlers);
            }
        }

        private void ParseElementRecursive(XmlReader reader, IList<string> elementChain, params IParsingHandler[] parsingHandlers)
        {
            // сохраняем данные нужного нам элемента в обработчик
            var isEmptyElement = reader.IsEmptyElement;
            var elementPath = GetElementPath(elementChain);
            // The first handler whose path matches wins; null entries are skipped, and later
            // handlers with the same path are never called.
            var handler = parsingHandlers.FirstOrDefault(x => x?.TargetElementPath == elementPath);
            if (handler != null)
            {
                // ReadSubtree confines the load to this element, and disposing it leaves the outer
                // reader on the element's end, so the caller's loop continues with the next
                // sibling.
                using (var subReader = reader.ReadSubtree())
                {
                    var doc = XDocument.Load(subReader);
                    handler.ParseElement(doc.Root);
                }
                return;
            }

            // если тэг не парный, пропускаем его
            if (isEmptyElement)
                return;

            // обрабатываем вложенные тэги
            while (reader.Read())
            {
                // Nested elements consume their own end tags in the recursion, so an EndElement
                // seen here closes the current element and returns control to the parent.
                if (reader.NodeType == XmlNodeType.EndElement)
                    break;
                if (reader.IsStartElement())
                {
                    // Push before recursing and pop afterwards so the chain always equals the path
                    // of the element being read.
                    elementChain.Add(reader.LocalName);

                    ParseElementRecursive(reader, elementChain, parsingHandlers);

                    elementChain.RemoveAt(elementChain.Count - 1);
                }
            }
        }

        private string GetElementPath(IList<string> elementChain)
        {
            // For example ["Doc","Body","Item"] gives "Doc/Body/Item".
            return string.Join("/", elementChain);
        }
    }
}
