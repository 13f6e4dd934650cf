using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.MessageHandler.Interface.Factories.Preparer.Reindexation
{
    /// <summary>
    /// Gives the reindexer of a department.
    /// </summary>
    public interface IReindexerFactory
    {
        IReindexer GetReindexer(DepartmentType departmentType);
    }
}
