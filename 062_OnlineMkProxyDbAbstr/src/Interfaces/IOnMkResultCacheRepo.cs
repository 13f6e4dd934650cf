using OnlineMkProxy.Db.Abstr.Entries;
using OnlineMkProxy.Db.Abstr.Interfaces.Base;

namespace OnlineMkProxy.Db.Abstr.Interfaces
{
    /// <summary>
    /// Кеш результатов проверок
    /// </summary>
    public interface IOnMkResultCacheRepo : IRepositoryBase<OnlineMkResultCache>
    {
    }
}
