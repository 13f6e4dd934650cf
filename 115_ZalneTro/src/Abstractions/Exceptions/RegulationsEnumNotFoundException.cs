/*
 * Exception type marked Serializable that adds no members of its own. It offers the standard
 * empty, message, and message-plus-inner-exception constructors.
 */
using System;

namespace ZalneTro.Abstractions.Exceptions
{
    [Serializable]
    public class RegulationsEnumNotFoundException : Exception
    {
        public RegulationsEnumNotFoundException() { }
        public RegulationsEnumNotFoundException(string message) : base(message) { }
        public RegulationsEnumNotFoundException(string message, Exception innerException) : base(message, innerException) { }
    }
}
