/*
 * Exception for a message whose attachment is absent from the database.
 */
using Common.Interfaces.Exceptions;
using System;

namespace CommonHandler.Interface.Exception
{
    public class MessageContentNotFoundException : WebModuleSystemException
    {
        /// <summary>
        /// The message id is kept only inside the generated text.
        /// </summary>
        public MessageContentNotFoundException(string messageId) : base($"Вложение у сообщения с id [{messageId}] не найден в БД!")
        {
        }

        public MessageContentNotFoundException(string message, System.Exception innerException) :
            base(message, innerException)
        {
        }
    }
}
