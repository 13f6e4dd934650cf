using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.MessageHandler.Interface.Models.Unformal
{
    /// <summary>
    /// A mail file of an unformal package with its document type.
    /// </summary>
    public interface IMailFile
    {
        DocumentType DocumentType { get; }

        string FileContent { get; }
    }
}
