/*
 * Derives straight from Exception, unlike the two not-found exceptions that derive from
 * WebModuleSystemException.
 */
using System;
namespace PoA.Common.BaseTypes.Exceptions
{
    /// <summary>
    /// Offers the usual three constructors: none, message, or message plus inner exception.
    /// </summary>
    public class ArgumentOfPoAException : Exception
    {
        public ArgumentOfPoAException()
        {
        }
        public ArgumentOfPoAException(string message)
            : base(message)
        {
        }
        public ArgumentOfPoAException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
