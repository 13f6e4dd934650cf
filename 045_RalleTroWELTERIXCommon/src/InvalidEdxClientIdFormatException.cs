/*
 * Exception for a participant identifier with an invalid format. It is serializable, and its
 * protected constructor restores it from serialized data.
 */
using System;
using System.Runtime.Serialization;
using Jalmevo.Shared.Exceptions;

namespace RalleTro.WELTERIX.Common
{
    [Serializable]
    public class InvalidEdxClientIdFormatException : WelterixException
    {
        public InvalidEdxClientIdFormatException(string message)
            : base(message)
        {
        }

        protected InvalidEdxClientIdFormatException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
