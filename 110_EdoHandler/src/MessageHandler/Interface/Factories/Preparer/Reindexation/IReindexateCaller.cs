using System.Threading.Tasks;
using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.MessageHandler.Interface.Factories.Preparer.Reindexation
{
    /// <summary>
    /// Rebuilds the stored data of the doc flows of a box for a department.
    /// </summary>
    public interface IReindexateCaller
    {
        Task ReindexateAsync(DepartmentType departmentType, string boxName);
    }
}
