using System;

namespace MessageBroker.Interface {
    /// <summary>
    /// メッセージのインターフェース
    /// </summary>
    public interface IMessageBase<T> where T : class {
        /// <summary>
        /// リクエストクライアントに返却するためのID
        /// </summary>
        Guid RequestId { get; set; }
    }
}
