/*
 * Defines an exception that only forwards its message to WebModuleSystemException.
 */
using Common.Interfaces.Exceptions;

namespace Fss.Exceptions
{
    public class FssAuthException: WebModuleSystemException
    {
        public FssAuthException(string message) : base(message)
        {
        }
    }
}
