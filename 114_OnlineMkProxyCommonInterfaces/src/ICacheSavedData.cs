using System;

namespace OnlineMkProxy.CommonInterfaces
{
    /// <summary>
    /// Данные полученные из кэш
    /// </summary>
    public interface ICacheSavedData
    {
        /// <summary>
        /// Кэшированный результат
        /// </summary>
        String CheckResult { get; set; }
        
        /// <summary>
        /// Идентификатор кэшированного запроса
        /// </summary>
        public Guid IdOfCheck { get; set; }

    }
}
