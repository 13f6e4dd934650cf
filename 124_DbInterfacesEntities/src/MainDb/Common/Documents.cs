/*
 * Stores binary document content under a string ContentId. Cid is a separate integer id.
 */
namespace Db.Interfaces.Entities.MainDb.Common
{
    public class Documents
    {
        public string ContentId { get; set; }

        public byte[] Content { get; set; }

        /// <summary>
        ///     document/sent/mess/RequestAttachment/Attachment/ContentId
        /// </summary>
        public int Cid { get; set; }
    }
}
