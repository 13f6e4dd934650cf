/*
 * Exception raised when a message holds no content with the requested id.
 */
using Common.Interfaces.Exceptions;
using System;

namespace CommonHandler.Interface.Exception
{
    public class ContentNotFoundException : WebModuleSystemException
    {
        /// <summary>
        /// Both ids go only into the message text; no property keeps them for callers.
        /// </summary>
        public ContentNotFoundException(string messageId, string contentId) : 
            base($"В сообщении с id  [{messageId}] не найдено контента с id [{contentId}]")
        {
        }

        public ContentNotFoundException(string message, System.Exception innerException) : 
            base(message, innerException)
        {
        }
    }
}
