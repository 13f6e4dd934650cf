using System;
using System.Threading.Tasks;
using OnlineMK.Models.Common.Enum;
using OnlineMkProxy.CommonInterfaces.BaseTypes.Enums;

namespace OnlineMkProxy.CommonInterfaces.Services
{
    /// <summary>
    /// Сервис статистики
    /// </summary>
    public interface IOnlineMkProxyStatistik
    {
        /// <summary>
        /// Инициализация всей статистики по умолчанию (хотя та и инициалиируется на первом запуск)
        /// </summary>
        Task InitStatInfo();

        /// <summary>
        /// Сбор информации по кэш
        /// </summary>
        /// <param name="isSet">Было ли обращение к кэшу записью</param>
        /// <param name="reason">Причина по которой не была произведена запись, если запись не была произведена</param>
        Task CollectCacheSetHistory(bool isSet, string reason = null);

        /// <summary>
        /// Сбор информации об авторизации
        /// </summary>
        Task CollectAuthCommonInfo(
            string authSuccessLogin,
            string authLoginHash,
            string authLogins,
            int countOfLogin
            );

        /// <summary>
        /// Сбор информации о ошибке
        /// </summary>
        /// <param name="exception">Данные исключения</param>
        Task CollectException(
            Exception exception,
            FcOperationType operationType);

        /// <summary>
        /// Сбор информации о ошибке
        /// </summary>
        /// <param name="exception">Данные исключения</param>
        Task CollectException(Exception exception, string operationType);

        /// <summary>
        /// Сбор статитстики по статусу операции времени работы операции и источнику ее (источник данных ответа) ответа
        /// </summary>
        Task CollectStatusOfWorkAndTime(
            TimeSpan timeOfFcOperation,
            FcOperationType operationType,
            ValidResultSrc validResultSrc,
            Guid idOfCheck
            );

        /// <summary>
        /// Сборк информации об API
        /// </summary>
        /// <param name="apiType">Тип API</param>
        /// <param name="apiPathConst">Константа пути в API</param>
        /// <param name="httpStatusCode">HTTP статус код возвращенный API</param>
        /// <param name="apiResultCode">Статус код возвращенный API</param>
        Task CollectApiCode(
            PartOfApiType apiType,
            string apiPathConst,
            int httpStatusCode,
            int? apiResultCode);

        /// <summary>
        /// Сбор информации о авторизации
        /// </summary>
        Task CollectAuthInfo(
            AuthOperationType authOperationType,
            bool status,
            int? apiResultCode
            );
    }
}
