/*
 * Defines an exception whose constructor just hands its message to WebModuleSystemException.
 */
using Common.Interfaces.Exceptions;

namespace Fss.Exceptions
{
    public class FssConfirmationNoticeException : WebModuleSystemException
    {
        public FssConfirmationNoticeException(string message) : base(message)
        {
        }
    }
}
