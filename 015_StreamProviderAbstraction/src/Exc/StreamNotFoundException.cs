/*
 * Signals that a stream provider has no content for a requested identifier, and keeps that
 * identifier so a handler can tell which lookup failed.
 */
using System;

namespace StreamProvider.Abstraction.Exc
{
    public class StreamNotFoundException : StreamProviderException
    {
        public Guid ContentNotFoundId { get; }

        /// <summary>
        /// Uses a fixed default message; the other constructors take a caller's message and an
        /// optional inner exception.
        /// </summary>
        public StreamNotFoundException(Guid contentNotFoundId) : base("По запрашиваемому идентификатор не найден контент для предоставления")
        {
            ContentNotFoundId = contentNotFoundId;
        }

        public StreamNotFoundException(string message, Guid contentNotFoundId) : base(message)
        {
            ContentNotFoundId = contentNotFoundId;
        }

        public StreamNotFoundException(string message, Exception innerException, Guid contentNotFoundId) : base(message, innerException)
        {
            ContentNotFoundId = contentNotFoundId;
        }
    }
}
