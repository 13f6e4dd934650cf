/*
 * Collects attachments from letter elements in Subscription content, adding one TC300Attachment
 * for the letter element itself and one for each application child. FssAttachmentsUnpackingService
 * runs it together with FssProvideDocsXmlParserHandler in a single parse.
 */
using EdoHandler.MessageHandler.Common.XmlParser;

namespace EdoHandler.MessageHandler.Preparer.AttachmentsUnpacking.FssAttachmentsXmlParserHandlers
{
    /// <summary>
    /// Обработчик xml сообщений, получения вложений из документов Subscription - LetterXmlHandler (letter)
    /// </summary>
    public class FssLetterXmlParserHandler : FssAttachmentsXmlParserHandlerBase
    {
        public override string TargetElementPath => "letter";
        
        protected override void ParseElementBody(System.Xml.Linq.XElement element)
        {
            base.ParseElementBody(element);
            
            // Парсинг вложений
            foreach (var attachment in ParsingHandlerBase.GetElements(element, "application"))
                base.ParseElementBody(attachment);
        }
    }
}
