using OnlineMkProxy.Config.Interfaces.PartSett;

namespace OnlineMkProxy.Config.PartSett
{
    /// <summary>
    /// Cache is on by default, and the database settings are always created.
    /// </summary>
    public class CacheConfig : ICacheConfig
    {
        /// <summary>
        /// Логическое управление работой сервиса при включенном кэше
        /// </summary>
        public bool IsCacheEnabled { get; set; } = true;
        /// <summary>
        /// Настройки, отвечающие за работу с локальной Базой данных
        /// </summary>
        public IDbSettings DbSettings { get; set; }
        /// <summary>
        /// Creates DbSettings here so that DbSettings is not null after construction.
        /// </summary>
        public CacheConfig()
        {
            DbSettings = new DbSettings();
        }
        public override string ToString()
        {
            return this.GetAllMembersInString();
        }
    }
}
