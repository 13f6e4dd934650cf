namespace OnlineMkProxy.CacheOperator.Interfaces
{
    /// <summary>
    /// Returned by SaveDataToCache and CheckThatNeedCollectToCache; both flags default to false.
    /// </summary>
    public class CacheResultFromOnline
    {
        // Признак, что кэширование вообще было запрошено.
        public bool IsCacheEnabled { get; set; }

        // Признак, что кэширование не удалось из-за технических ошибок (исключение).
        public bool HasTechnicalError { get; set; }
    }
}
