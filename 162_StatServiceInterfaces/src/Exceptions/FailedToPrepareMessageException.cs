/*
 * Signals a failure while preparing collected data for sending, as a subtype of the base
 * collection exception.
 */
using System;

namespace StatService.Interfaces.Exceptions
{
    public class FailedToPrepareMessageException : BaseStatCollectException
    {
        /// <summary>
        /// The constructors without a message argument use this fixed default message.
        /// </summary>
        public FailedToPrepareMessageException()
			: base("Ошибка при попытке подготовки данных для отправки!")
        {
        }

		public FailedToPrepareMessageException(string message)
			: base(message)
		{
		}

		/// <summary>
		/// Keeps the cause as InnerException together with the default message.
		/// </summary>
		public FailedToPrepareMessageException(Exception exception)
			: base("Ошибка при попытке подготовки данных для отправки!", exception)
		{ 
		}

		public FailedToPrepareMessageException(string message, Exception exception)
			: base(message, exception)
		{
		}
	}
}
