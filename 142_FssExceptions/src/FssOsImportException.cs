/*
 * Defines an exception type whose constructor relays its message to WebModuleSystemException.
 */
using Common.Interfaces.Exceptions;


namespace Fss.Exceptions
{
    public class FssOsImportException : WebModuleSystemException
    {
        public FssOsImportException(string message) : base(message)
        {

        }
    }
}
