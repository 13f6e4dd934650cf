/*
 * General container exception that adds nothing beyond the three usual Exception constructors:
 * empty, message only, and message with an inner exception.
 */
using System;

namespace ZalneTro.Abstractions.Exceptions
{
    public class ContainerException : Exception
    {
        public ContainerException() { }
        public ContainerException(string message) : base(message) { }
        public ContainerException(string message, System.Exception innerException) : base(message, innerException) { }
    }
}
