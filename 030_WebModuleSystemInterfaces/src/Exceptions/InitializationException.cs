/*
 * Exception raised for initialization failures; since it derives from WebModuleSystemException,
 * handlers of that base type also catch it.
 */
using Common.Interfaces.Exceptions;

namespace WebModuleSystem.Interfaces.Exceptions
{
    public class InitializationException : WebModuleSystemException
    {
        public InitializationException(string message) : base(message)
        {
        }

        /// <summary>
        /// Passes the cause to the base so it stays available as InnerException.
        /// </summary>
        public InitializationException(string message, System.Exception innerException) : base(message, innerException)
        {
        }
    }
}
