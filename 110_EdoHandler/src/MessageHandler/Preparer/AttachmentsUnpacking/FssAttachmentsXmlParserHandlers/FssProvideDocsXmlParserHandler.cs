/*
 * Collects attachments from Subscription content at the provideDocs/attachment path; it is the
 * second handler used alongside FssLetterXmlParserHandler.
 */
using System.Xml.Linq;
using EdoHandler.MessageHandler.Common.XmlParser;

namespace EdoHandler.MessageHandler.Preparer.AttachmentsUnpacking.FssAttachmentsXmlParserHandlers
{
    /// <summary>
    /// Обработчик xml сообщений, получения вложений из документов Subscription - ProvideDocXmlHandler (provideDocs)
    /// </summary>
    public class FssProvideDocsXmlParserHandler : FssAttachmentsXmlParserHandlerBase
    {
        public override string TargetElementPath => "provideDocs/attachment";
        
        /// <summary>
        /// Each matched attachment element yields its own TC300Attachment, plus one more for each
        /// application child.
        /// </summary>
        protected override void ParseElementBody(XElement element)
        {
            base.ParseElementBody(element);
            
            // Парсинг вложений
            foreach (var attachment in ParsingHandlerBase.GetElements(element, "application"))
                base.ParseElementBody(attachment);
        }
    }
}
