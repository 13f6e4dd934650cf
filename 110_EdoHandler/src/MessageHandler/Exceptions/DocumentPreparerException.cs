/*
 * Prefixes the caller's message with a note that the error happened while preparing documents.
 */
using System;

namespace EdoHandler.MessageHandler.Exceptions
{
    public class DocumentPreparerException : Exception
    {
        public DocumentPreparerException(string message)
            : base($"При подготовке документов: {message}")
        {
        }
    }
}
