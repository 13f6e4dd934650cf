/*
 * Exception for failures while preparing collected data for sending, deriving from
 * BaseStatCollectException.
 */
using System;

namespace StatService.Net.Interfaces.Exceptions
{
#nullable enable

    public class FailedToPrepareMessageException : BaseStatCollectException
    {
        /// <summary>
        /// Uses a fixed default message, and the exception-only overload below reuses that same
        /// text while wrapping the cause.
        /// </summary>
        public FailedToPrepareMessageException() : base("Ошибка при попытке подготовки данных для отправки!")
        {
        }


        public FailedToPrepareMessageException(string message) : base(message)
        {
        }


        public FailedToPrepareMessageException(Exception exception) : base("Ошибка при попытке подготовки данных для отправки!", exception)
        {
        }


        public FailedToPrepareMessageException(string message, Exception exception) : base(message, exception)
        {
        }



    }
}
