using Cache.Interfaces.Support;
using System;

namespace Cache.Interfaces
{
    /// <summary>
    /// Провайдер локального кеша
    /// </summary>
    public interface ILocalCacheProvider
    {
        /// <summary>
        /// Сохранить данные в кеш
        /// </summary>
        /// <typeparam name="TValue">Тип значения</typeparam>
        /// <param name="key">Ключ</param>
        /// <param name="objectToSave">Объект для записи в кеш</param>
        /// <param name="itemSettings">Настройки записи в кеш</param>
        void SaveDataToCache<TValue>(string key,
                                     TValue objectToSave,
                                     CacheItemSettings itemSettings = null);

        /// <summary>
        /// Получить данные по указанному ключу из кеша
        /// </summary>
        /// <typeparam name="TValue">Тип ожидаемых данных</typeparam>
        /// <param name="key">Ключ по которому осуществляется поиск</param>
        /// <returns>Данные по заданному ключу</returns>
        TValue ReceiveDataFromCache<TValue>(string key);

        /// <summary>
        /// Получить данные по указанному ключу из кеша;
        /// если в кеше нет записи по этому ключу, тогда
        /// возвращается значение по умолчанию для ожидаемого объекта.
        /// </summary>
        /// <typeparam name="TValue">Тип ожидаемых данных</typeparam>
        /// <param name="key">Ключ по которому осуществляется поиск</param>
        /// <returns>Данные по заданному ключу или значение по умолчанию</returns>
        TValue ReceiveDataFromCacheOrDefault<TValue>(string key);

        /// <summary>
        /// Получить данные по указанному ключу из кеша и удалить их
        /// </summary>
        /// <typeparam name="TValue">Тип ожидаемых данных</typeparam>
        /// <param name="key">Ключ по которому осуществляется поиск</param>
        /// <returns>Данные по заданному ключу</returns>
        TValue ReceiveDataFromCacheAndRemove<TValue>(string key);

        /// <summary>
        /// Получить данные по указанному ключу из кеша и удалить их; если в кеше
        /// нет записи по этому ключу, тогда возвращается значение по умолчанию              
        /// для ожидаемого объекта.
        /// </summary>
        /// <typeparam name="TValue">Тип ожидаемых данных</typeparam>
        /// <param name="key">Ключ по которому осуществляется поиск</param>
        /// <returns>Данные по заданному ключу или значение по умолчанию</returns>
        TValue ReceiveDataFromCacheOrDefaultAndRemove<TValue>(string key);

        /// <summary>
        /// Удалить запись из кеша
        /// </summary>
        /// <param name="key">Ключ по которому нужно удалить запись из кеша</param>
        void RemoveEntryFromCache(string key);

        /// <summary>
        /// Получить данные по указанному ключу из кеша; если данных нет, осуществляет
        /// переодические попытки получить их, в течении указанного времени; 
        /// если за указанное время данные так и не появятся в кеше, тогда
        /// высбрасывается исключение FailureToObtainInTimeException
        /// </summary>
        /// <typeparam name="TValue">Тип ожидаемых данных</typeparam>
        /// <param name="key">Ключ</param>
        /// <param name="maxTimeToRetry">Максимальное время в течении которого нужно осуществлять попытки
        /// получить данные по указанному ключу из кеша</param>
        /// <returns>Данные по указанному ключу</returns>
        TValue GetFromCacheWithRetryInTime<TValue>(string key, TimeSpan maxTimeToRetry);

        /// <summary>
        /// Получить данные по указанному ключу из кеша и удалить их; если данных нет, осуществляет
        /// переодические попытки получить их, в течении указанного времени; 
        /// если за указанное время данные так и не появятся в кеше, тогда
        /// высбрасывается исключение FailureToObtainInTimeException
        /// </summary>
        /// <typeparam name="TValue">Тип ожидаемых данных</typeparam>
        /// <param name="key">Ключ</param>
        /// <param name="maxTimeToRetry">Максимальное время в течении которого нужно осуществлять попытки
        /// получить данные по указанному ключу из кеша</param>
        /// <returns>Данные по указанному ключу</returns>
        TValue GetFromCacheWithRetryInTimeAndRemove<TValue>(string key, TimeSpan maxTimeToRetry);
    }
}
