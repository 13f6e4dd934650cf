using Db.Interfaces.Common;

namespace Db.Interfaces.MainDb.Base
{
    /// <summary>
    /// Дочерние записи (разделы) документооборотов
    /// </summary>
    public interface IChildrenRepo<TChildren> : IRepositoryBase<TChildren>
        where TChildren : class
    {
    }
}
