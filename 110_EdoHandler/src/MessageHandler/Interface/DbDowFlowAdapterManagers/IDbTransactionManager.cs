using System;
using System.Threading.Tasks;
using EdoHandler.Regulations.Models.DbTransAdapterInfo;

namespace EdoHandler.MessageHandler.Interface.DbDowFlowAdapterManagers
{
    /// <summary>
    /// Менеджер запросов в БД и вспомогательные методы.
    /// Осуществляет формирование Trans для записи в БД
    /// </summary>
    public interface IDbTransactionManager
    {
        /// <summary>
        /// Подготовка базы формате <see cref="TransInfo"/>
        /// </summary>
        /// <param name="date">Дата отправления / формирования</param>
        /// <returns>Сформированный объект Trans</returns>
        Task<TransInfo> PrepareTransInfoAsync(DateTime date);

        /// <summary>
        /// Добавление транзакции в БД
        /// </summary>
        /// <param name="transInfo">информация о транзакции для БД</param>
        /// <param name="messageId">id сообщения из транспотра</param>
        /// <exception cref="Exception">
        /// Ошибка базы или другая ошибка, не позволяющая закончить
        /// корректное выолнение метода
        /// </exception>
        Task<long> AddTransInfoAsync(TransInfo transInfo, string messageId);

        /// <summary>
        /// Добавление данных о сппвязке документов при создании ответа
        /// </summary>
        Task ConnectTransactions(long parentId, long answerId);

        /// <summary>
        /// Пост обработка и созхранение данных после обработки контейнера
        /// </summary>
        /// <param name="transInfo">информация о транзакции для БД</param>
        /// <param name="transactionId">Id транзакции в бд</param>
        /// <param name="boxName">Имя бокса получателя документов</param>
        Task PostProcessContainerAsync(TransInfo transInfo, long transactionId, string boxName);
    }
}
