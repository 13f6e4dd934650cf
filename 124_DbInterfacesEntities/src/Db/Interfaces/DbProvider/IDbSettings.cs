namespace Db.Interfaces.DbProvider
{
    /// <summary>
    /// Состояние доступа к БД для фоновых сервисов
    /// </summary>
    public interface IDbSettings
    {
        /// <summary>
        /// Разрешено ли сейчас подключаться к БД
        /// </summary>
        bool IsConnectionAllowed { get; }
    }
}
