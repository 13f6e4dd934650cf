using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.MessageHandler.Interface.Factories.Preparer.DocumentErrorHandlers
{
    /// <summary>
    /// Document error handler of one department, as the factory collects it.
    /// </summary>
    public interface IDocumentErrorHandlerDep : IDocumentErrorHandler
    {
        DepartmentType SupportDepartmentType { get; }
    }
}
