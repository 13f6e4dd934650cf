/*
 * Defines a WebModuleSystemException subtype that adds no state beyond the base message.
 */
using Common.Interfaces.Exceptions;

namespace Fss.Exceptions
{
    public class FssCreateAproveContentException : WebModuleSystemException
    {
        public FssCreateAproveContentException(string message) : base(message)
        {

        }

    }
}
