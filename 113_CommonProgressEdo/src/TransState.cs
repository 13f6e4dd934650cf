using Common.Interfaces;
using Common.Interfaces.Enums;
using System;

namespace Common.ProgressEdo
{
    /// <summary>
    /// Прогресс
    /// </summary>
    public class TransState : ITransactionOrderable
    {
        /// <summary>
        /// Код операции в порядке выполнения
        /// </summary>
        [System.Text.Json.Serialization.JsonPropertyName("transCode")]
        public int TransCode { get; set; }
        /// <summary>
        /// Текущий статус операции
        /// </summary>
        [System.Text.Json.Serialization.JsonPropertyName("transactionState")]
        public DocFlowState TransactionState { get; set; }
        /// <summary>
        /// Отображающееся имя
        /// </summary>
        [System.Text.Json.Serialization.JsonPropertyName("displayName")]
        public string DisplayName { get; set; }
        /// <summary>
        /// Дата статуса операции
        /// </summary>
        [System.Text.Json.Serialization.JsonPropertyName("date")]
        public DateTime? Date { get; set; }
    }
}
