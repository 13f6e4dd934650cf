using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.MessageHandler.Interface.Factories.Preparer.DocumentsProcessor
{
    /// <summary>
    /// Doc flow types that are unformal letters and their letter description documents.
    /// </summary>
    public interface IUnformalDocFlowTypes
    {
        DocumentType GetDocument(DocFlowType docFlowType);

        bool IsUnformalDocFlowType(DocFlowType docFlow);
    }
}
