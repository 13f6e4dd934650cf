/*
 * Exception for a document flow that could not be found.
 */
using Common.Interfaces.Exceptions;
using System;

namespace CommonHandler.Interface.Exception
{
    public class DocFlowNotFoundException : WebModuleSystemException
    {
        public DocFlowNotFoundException(string message) : base(message)
        {
        }

        /// <summary>
        /// Takes the numeric id and formats it in brackets into a fixed message; no property keeps
        /// it.
        /// </summary>
        public DocFlowNotFoundException(long docFlowId) : base($"По переданному id не найдено ДО [{docFlowId}]!")
        {
        }

        public DocFlowNotFoundException(string message, System.Exception innerException) : base(message, innerException)
        {
        }
    }
}
