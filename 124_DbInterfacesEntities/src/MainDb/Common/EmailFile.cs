/*
 * Attachment row tying a file name and its bytes to an email by EmailId.
 */
namespace Db.Interfaces.Entities.MainDb.Common
{
    public class EmailFile
    {
        public string EmailId { get; set; }

        public byte[] Content { get; set; }

        public string FileName { get; set; }
    }
}
