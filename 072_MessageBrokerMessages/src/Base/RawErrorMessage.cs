/*
 * Broker message reporting a failure as a source, a numeric error code and an error text.
 */
namespace MessageBroker.Messages.Base
{
    public class RawErrorMessage : MessageBase<RawErrorMessage>
    {
        public string Source { get; set; }
        public int ErrorCode { get; set; }
        public string Error { get; set; }
    }
}
