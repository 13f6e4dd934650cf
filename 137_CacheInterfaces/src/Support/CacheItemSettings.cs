using System;

namespace Cache.Interfaces.Support
{
    /// <summary>
    /// Настройки записи в кеш
    /// </summary>
    public class CacheItemSettings
    {
        /// <summary>
        /// Абсолютное время истечения
        /// </summary>
        public TimeSpan? AbsolutExperationTime { get; set; }

        /// <summary>
        /// Относительное время истечения
        /// </summary>
        public TimeSpan? SlideExpTime { get; set; }
    }
}
