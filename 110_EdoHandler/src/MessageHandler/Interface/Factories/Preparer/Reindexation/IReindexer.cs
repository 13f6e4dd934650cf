using System.Threading.Tasks;
using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.MessageHandler.Interface.Factories.Preparer.Reindexation
{
    /// <summary>
    /// Rebuilds the stored data of the doc flows of a box for one department.
    /// </summary>
    public interface IReindexer
    {
        DepartmentType DepartamentType { get; }

        Task ReindexateAsync(string boxName);
    }
}
