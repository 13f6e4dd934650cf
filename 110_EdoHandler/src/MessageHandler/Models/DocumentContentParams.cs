/*
 * Groups a document's content Stream with its transaction type, document type and file name into
 * one parameter object.
 */
using System.IO;
using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.MessageHandler.Models
{
    public class DocumentContentParams
    {
        public Stream Stream { get; set; }
        public TransactionType TransactionType { get; set; }
        public DocumentType DocumentType { get; set; }
        public string FileName { get; set; }
    }
}
