using System.Linq;
using Common.Interfaces.Models.Common;
using Helper.Static.Common.Serialization;
using Services.Shared.Interfaces;

namespace Services.Shared
{
    /// <summary>
    /// Последнее по дате сообщение из записанных в транзакцию (MessageDbInfo)
    /// </summary>
    public class MessagePreparerBase : IMessagePreparer
    {
        public MessageInfo PrepareMessageInfo(string dbMessageInfo)
        {
            if (string.IsNullOrEmpty(dbMessageInfo))
            {
                return null;
            }

            return dbMessageInfo.JsonDeserialize<MessageDbInfo>()?.MessageInfo?
                .OrderBy(q => q.Date)
                .LastOrDefault();
        }
    }
}
