/*
 * Pairs a DocumentType with the IFileInfo that locates the file; CreateReadyMessage reads
 * Info.OriginalFileName from the main document's entry.
 */
using EdoHandler.MessageHandler.Interface.Models;
using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.MessageHandler.Models
{
    public class RegulationDocumentInfo : IRegulationDocumentInfo
    {
        /// <inheritdoc />
        public DocumentType Type { get; set; }

        /// <inheritdoc />
        public IFileInfo Info { get; set; }
    }
}
