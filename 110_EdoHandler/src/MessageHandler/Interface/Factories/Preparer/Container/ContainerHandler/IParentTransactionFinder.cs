using System.Threading.Tasks;
using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.MessageHandler.Interface.Factories.Preparer.Container.ContainerHandler
{
    /// <summary>
    /// Finds the stored transaction that an answer container refers to.
    /// </summary>
    public interface IParentTransactionFinder
    {
        DepartmentType SupportDepartmentType { get; }

        Task<long?> FindAsync(string parentMid);
    }
}
