using OnlineMkProxy.CommonInterfaces;
using System;
using System.Threading.Tasks;

namespace OnlineMkProxy.CacheOperator.Interfaces
{
    // Интерфейс для старта операций с кэшем.
    public interface ICacheOperator
    {
        // Метод, который запрашивает сохранения данных. К вызову этого метода будут перенаправлены обращения внутри Middleware. 
        // Возвращаемое значение - признак кэширования и признак технической ошибки.
        Task<CacheResultFromOnline> SaveDataToCache(ICommonHashData commonHashData, ICacheSavedData checkResult);         

        // Метод, который пробует найти данные в репозитории.
        // Возвращает tuple(bool isSucceeded, ICacheSavedData cacheSavedData)
        // isSucceeded - признак, что данные есть.
        // cacheSavedData - объект. Если данные есть в репозитории, то он будет заполнен.
        Task<System.ValueTuple<bool, ICacheSavedData>> TryGetDataFromHash(ICommonHashData commonHashData);

        // Метод, который устанавливает дату загрузки на портал.
        Task SaveVersionInfoToHistory(string version, DateTime dateOfUpdate);

        // Метод, который проверяет, загружалась ли актуальная версия.
        Task<bool> CheckVersionLocal(string version);

        // Метод, который удаляет устаревшие версии локального репо.
        Task DeleteNotEqualsVersionLocal(string mkOnlineVersion);

        // Метод, который проверяет, необходимо ли кэшировать результат.
        CacheResultFromOnline CheckThatNeedCollectToCache(string validationResult);
    }
}
