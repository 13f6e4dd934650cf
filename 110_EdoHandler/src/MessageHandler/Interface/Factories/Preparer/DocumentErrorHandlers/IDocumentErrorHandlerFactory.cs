using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.MessageHandler.Interface.Factories.Preparer.DocumentErrorHandlers
{
    /// <summary>
    /// Gives the document error handler of a department.
    /// </summary>
    public interface IDocumentErrorHandlerFactory
    {
        IDocumentErrorHandler GetErrorHandler(DepartmentType departmentType);
    }
}
