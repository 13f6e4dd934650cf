/*
 * One message of a document-flow transaction: when it was written, its text and the flow state it
 * reports.
 */
using System;
using Common.Interfaces.Enums;

namespace Common.Interfaces.Models.Common
{
    /// <summary>
    /// Сообщение по транзакции документооборота.
    /// </summary>
    public class MessageInfo
    {
        public DateTime Date { get; set; }

        public string Message { get; set; }

        public DocFlowState State { get; set; }
    }
}
