using System;
using System.Threading.Tasks;
using Db.Interfaces.Common;
using Db.Interfaces.Entities.DoverDb;

namespace Db.Interfaces.PoADb.Repo
{
    /// <summary>
    /// Файлы электронных доверенностей в формате ФНС
    /// </summary>
    public interface IFnsOnDovStorageRepo : IRepositoryBase<FnsOnDovStorage>
    {
        Task<int> DeleteIfPoAIdEquals(Guid electronPoAId);
    }
}
