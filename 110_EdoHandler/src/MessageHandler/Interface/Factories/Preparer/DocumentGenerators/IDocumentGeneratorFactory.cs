using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.MessageHandler.Interface.Factories.Preparer.DocumentGenerators
{
    /// <summary>
    /// Gives the document generator of a document type.
    /// </summary>
    public interface IDocumentGeneratorFactory
    {
        IDocumentGenerator GetGenerator(DocumentType documentType);
    }
}
