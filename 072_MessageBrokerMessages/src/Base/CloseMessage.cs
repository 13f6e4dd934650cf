/*
 * Broker message carrying the IsNeedClose flag alongside the RequestId inherited from MessageBase.
 */
using Helper.Static.Serialization.Converter;
using Newtonsoft.Json;

namespace MessageBroker.Messages.Base
{
    public class CloseMessage:MessageBase<CloseMessage>
    {
        public bool IsNeedClose { get; set; }
    }
}
