/*
 * Pairs a DocumentType with file content held as a string rather than as a stream or path.
 */
using EdoHandler.MessageHandler.Interface.Models.Unformal;
using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.MessageHandler.Models.Unformal
{
    public class MailFile : IMailFile
    {
        /// <inheritdoc />
        public DocumentType DocumentType { get; set; }

        /// <inheritdoc />
        public string FileContent { get; set; }
    }
}
