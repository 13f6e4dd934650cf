/*
 * Shared base for the FSS attachment handlers: it keeps the Attachments list that a handler fills
 * while parsing, and it turns one XML element into one TC300Attachment.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using EdoHandler.MessageHandler.Common.XmlParser;
using EdoHandler.MessageHandler.Models.Fss.FssXmlDecl.TC300;

namespace EdoHandler.MessageHandler.Preparer.AttachmentsUnpacking.FssAttachmentsXmlParserHandlers
{
    /// <summary>
    /// Обработчик xml сообщений, получения вложений документов фсс
    /// </summary>
    public abstract class FssAttachmentsXmlParserHandlerBase : ParsingHandlerBase
    {
        /// <summary>
        /// Вложения
        /// </summary>
        public IList<TC300Attachment> Attachments { get; } = new List<TC300Attachment>();

        /// <summary>
        /// Reads the ext, content and name children of the given element. Derived handlers call
        /// this for the matched element and again for each application child, so every call adds
        /// exactly one entry.
        /// </summary>
        protected override void ParseElementBody(XElement element)
        {
            Attachments.Add(new TC300Attachment
            {
                Ext = GetValueString(GetElement(element, "ext"), false),
                Content = GetValueString(GetElement(element, "content"), true),
                Name = GetValueString(GetElement(element, "name"), true)
            });
        }
    }
}
