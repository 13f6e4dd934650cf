using System;
using System.Threading.Tasks;

namespace EdoHandler.MessageHandler.Interface.DbDowFlowAdapterManagers
{
    /// <summary>
    /// Менеджер запросов в БД и вспомогательные методы.
    /// Осуществляет формирование Trans для записи в БД
    /// </summary>
    public interface IDbDocFlowTransactionManager : IDbTransactionManager
    {
            /// <summary>
        /// Создание записей в таблице DocFlows. Первичные записи заполняются только при первой транзакции в документообороте
        /// </summary>
        /// <param name="boxName">Имя бокса получателя документов</param>
        /// <param name="sentDate">Дата получения</param>
        Task AddDocFlowFirstTransactions(string boxName, DateTime sentDate);
    }
}
