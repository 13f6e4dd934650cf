/*
 * Minimal broker message carrying a single Text string besides the inherited RequestId.
 */
using MessageBroker.Messages.Base;

namespace MessageBroker.Messages
{
    public class SimpleMessage : MessageBase<SimpleMessage>
    {
        public string Text { get; set; }
    }
}
