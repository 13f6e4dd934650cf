using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.MessageHandler.Interface.Factories.Preparer.DocumentGenerators
{
    /// <summary>
    /// Document generator of one document type, as the factory collects it.
    /// </summary>
    public interface IDocumentGeneratorDep : IDocumentGenerator
    {
        DocumentType SupportedDocFlowType { get; }
    }
}
