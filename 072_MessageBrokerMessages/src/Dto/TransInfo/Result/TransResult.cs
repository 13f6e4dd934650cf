/*
 * Broker message holding a transaction's result. It defaults to ErrorCode 0 and a preset Message,
 * and both can be set.
 */
using CommonModule.Interfaces.Base;
using MessageBroker.Messages.Base;

namespace MessageBroker.Messages.Dto.TransInfo.Result
{
    public class TransResult : MessageBase<TransResult>, ITransResult
    {
        public int ErrorCode { get; set; }= 0;
        public string Message { get; set; } = "ОК";
    }
}
