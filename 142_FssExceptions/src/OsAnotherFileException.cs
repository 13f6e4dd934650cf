/*
 * Defines an exception deriving straight from System.Exception, so handlers catching
 * WebModuleSystemException miss it.
 */
using System;

namespace Fss.Exceptions
{
    public class OsAnotherFileException : Exception
    {
        public OsAnotherFileException(string message) : base(message)
        {

        }
    }
}
