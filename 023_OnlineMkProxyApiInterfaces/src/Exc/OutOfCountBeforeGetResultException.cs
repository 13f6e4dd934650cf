/*
 * Exception carrying a message plus the Guid of the failed result, exposed read-only through
 * IdOfFailedResult.
 */
namespace OnlineMkProxy.Api.Interfaces.Exc
{
    using System;

    public class OutOfCountBeforeGetResultException : Exception
    {
        public Guid IdOfFailedResult { get; }

        public OutOfCountBeforeGetResultException(
            string message,
            Guid messageId)
            : base(message)
        {
            this.IdOfFailedResult = messageId;
        }
    }
}
