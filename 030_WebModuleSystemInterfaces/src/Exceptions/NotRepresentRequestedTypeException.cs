/*
 * Exception that carries the System.Type involved, so handlers can read it from TypeThatNotInit
 * beside the message. Derives from WebModuleSystemException.
 */
using Common.Interfaces.Exceptions;

namespace WebModuleSystem.Interfaces.Exceptions
{
    public class NotRepresentRequestedTypeException : WebModuleSystemException
    {
        public NotRepresentRequestedTypeException(string message, System.Type typeThatNotInit) : base(message)
        {
            TypeThatNotInit = typeThatNotInit;
        }

        /// <summary>
        /// Also keeps the cause as InnerException.
        /// </summary>
        public NotRepresentRequestedTypeException(string message, System.Exception innerException, System.Type typeThatNotInit) : base(message, innerException)
        {
            TypeThatNotInit = typeThatNotInit;
        }

        /// <summary>
        /// Set only by the constructors and never checked for null.
        /// </summary>
        public System.Type TypeThatNotInit { get; }
    }
}
