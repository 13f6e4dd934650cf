/*
 * Holds an attachment's content, name and extension as plain strings.
 */
namespace EdoHandler.MessageHandler.Models.Fss.FssXmlDecl.TC300
{
    public class TC300Attachment
    {
        public string Content { get; set; }
        public string Name { get; set; }
        public string Ext { get; set; }
    }
}
