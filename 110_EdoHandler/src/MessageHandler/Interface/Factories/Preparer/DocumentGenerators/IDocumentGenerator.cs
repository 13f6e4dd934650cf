using EdoHandler.MessageHandler.Interface.Models.Unformal;
using ZalneTro.Abstractions.Container.PackageDescription;

namespace EdoHandler.MessageHandler.Interface.Factories.Preparer.DocumentGenerators
{
    /// <summary>
    /// Makes a container document from a mail file.
    /// </summary>
    public interface IDocumentGenerator
    {
        IDocumentWithContent CreateDocument(IMailFile mailFile);
    }
}
