using EdoHandler.Regulations.Enums.Excluder;
using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.Regulations.Interfaces.Excluders
{
    /// <summary>
    /// Document types that an operation leaves out.
    /// </summary>
    public interface IExcludedDocsTypeForOperations
    {
        bool DocTypeExcluded(ExcludeOperationType operationType, DocumentType documentType);
    }
}
