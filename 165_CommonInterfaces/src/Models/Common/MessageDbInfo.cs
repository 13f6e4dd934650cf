using System.Collections.Generic;

namespace Common.Interfaces.Models.Common
{
    /// <summary>
    /// Сообщения транзакции в том виде, в каком они хранятся в базе (JSON).
    /// </summary>
    public class MessageDbInfo
    {
        public string Version { get; set; }

        public List<MessageInfo> MessageInfo { get; set; }
    }
}
