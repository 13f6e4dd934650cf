/*
 * Exception type that only forwards its message, and optionally an inner cause, to the
 * WebModuleSystemException base, adding no state of its own.
 */
using Common.Interfaces.Exceptions;

namespace SendToDepartmentService.Interfaces.Exc
{
    public class SendCommonException : WebModuleSystemException
    {
        public SendCommonException(string message) : base(message)
        {
        }

        public SendCommonException(string message, System.Exception innerException) : base(message, innerException)
        {
        }
    }
}
