/*
 * Defines an exception with no extra fields, passing its message to the base.
 */
using Common.Interfaces.Exceptions;

namespace Fss.Exceptions
{
    public class FssCreateSalaryRequestException : WebModuleSystemException
    {
        public FssCreateSalaryRequestException(string message) : base(message)
        {

        }

    }
}
