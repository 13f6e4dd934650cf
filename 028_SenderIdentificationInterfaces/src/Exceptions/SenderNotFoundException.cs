/*
 * Exception type that carries only a caller-supplied message, with no extra data.
 */
using System;

namespace SenderIdentification.Interfaces.Exceptions
{
    public class SenderNotFoundException : Exception
    {
        /// <summary>
        /// The message goes straight to the base Exception; no inner exception is kept.
        /// </summary>
        public SenderNotFoundException(string msg) : base(msg)
        {
        }
    }
}
