/*
 * Collects FSS attachments from attachment elements in Notification content. Each matched element
 * adds one TC300Attachment built from its own ext, content and name, and each application child
 * adds another, so an attachment with two application children yields three entries.
 */
using EdoHandler.MessageHandler.Common.XmlParser;

namespace EdoHandler.MessageHandler.Preparer.AttachmentsUnpacking.FssAttachmentsXmlParserHandlers
{
    /// <summary>
    /// Обработчик xml сообщений, получения вложений из документов фсс
    /// </summary>
    public class FssAttachmentsXmlParserHandler : FssAttachmentsXmlParserHandlerBase
    {
        public override string TargetElementPath => "attachment";
        
        protected override void ParseElementBody(System.Xml.Linq.XElement element)
        {
            base.ParseElementBody(element);
            
            // Парсинг вложений
            foreach (var attachment in ParsingHandlerBase.GetElements(element, "application"))
                base.ParseElementBody(attachment);
        }
    }
}
