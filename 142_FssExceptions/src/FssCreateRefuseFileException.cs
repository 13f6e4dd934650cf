/*
 * Declares a WebModuleSystemException subclass whose only constructor forwards the message
 * unchanged.
 */
using Common.Interfaces.Exceptions;

namespace Fss.Exceptions
{
    public class FssCreateRefuseFileException : WebModuleSystemException
    {
        public FssCreateRefuseFileException(string message) : base(message)
        {
        }
    }
}
