using System;

namespace OnlineMkProxy.CommonInterfaces.Impl
{
    /// <summary>
    /// Данные полученные из кэш
    /// </summary>
    public class CacheSavedData : ICacheSavedData
    {
        /// <summary>
        /// Кэшированный результат
        /// </summary>
        public string CheckResult { get; set; }

        /// <summary>
        /// Идентификатор кэшированного запроса
        /// </summary>
        public Guid IdOfCheck { get; set; }
    }
}
