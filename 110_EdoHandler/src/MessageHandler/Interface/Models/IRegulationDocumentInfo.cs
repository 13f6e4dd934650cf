using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.MessageHandler.Interface.Models
{
    /// <summary>
    /// A document file of an outgoing container with its document type.
    /// </summary>
    public interface IRegulationDocumentInfo
    {
        DocumentType Type { get; }

        IFileInfo Info { get; }
    }
}
