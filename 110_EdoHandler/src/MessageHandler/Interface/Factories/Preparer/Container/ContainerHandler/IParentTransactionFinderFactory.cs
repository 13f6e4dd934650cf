using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.MessageHandler.Interface.Factories.Preparer.Container.ContainerHandler
{
    /// <summary>
    /// Gives the parent transaction finder of a department.
    /// </summary>
    public interface IParentTransactionFinderFactory
    {
        IParentTransactionFinder GetFinder(DepartmentType department);
    }
}
