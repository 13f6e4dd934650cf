/*
 * Declares an exception that forwards its message to WebModuleSystemException and nothing more.
 */
using Common.Interfaces.Exceptions;

namespace Fss.Exceptions
{
    public class FssDirectionException : WebModuleSystemException
    {
        public FssDirectionException(string message) : base(message)
        {
        }
    }
}
