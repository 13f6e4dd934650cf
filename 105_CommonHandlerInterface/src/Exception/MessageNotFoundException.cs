/*
 * Exception for a message id that has no record in the database.
 */
using Common.Interfaces.Exceptions;
using System;

namespace CommonHandler.Interface.Exception
{
    public class MessageNotFoundException : WebModuleSystemException
    {
        public MessageNotFoundException(string messageId) : base($"Сообщение с id не найдено в БД [{messageId}]")
        {
        }

        /// <summary>
        /// Preserves the underlying failure as the inner exception.
        /// </summary>
        public MessageNotFoundException(string message, System.Exception innerException) : base(message, innerException)
        {
        }
    }
}
