using Db.Interfaces.Common;
using Db.Interfaces.Entities.MainDb.Common;

namespace Db.Interfaces.MainDb.Repo.Common
{
    /// <summary>
    /// Состояния обработки контейнеров
    /// </summary>
    public interface IContainerStateRepo : IRepositoryBase<ContainerState>
    {
    }
}
