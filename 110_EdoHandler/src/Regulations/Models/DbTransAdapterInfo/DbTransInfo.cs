using System;
using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.Regulations.Models.DbTransAdapterInfo
{
    /// <summary>
    /// Информация о транзакции из базы данных
    /// </summary>
    public class DbTransInfo
    {
        /// <summary>
        /// Дата отправки
        /// </summary>
        public DateTime Date { get; set; }

        /// <summary>
        /// Тип транзакции
        /// </summary>
        public TransactionType TransactionType { get; set; }

        /// <summary>
        /// Тип транзакции ответа
        /// </summary>
        public TransactionType AnswerTransactionType { get; set; }

        /// <summary>
        /// Идентификатор документооборота
        /// </summary>
        public string DocFlowId { get; set; }
    }
}
