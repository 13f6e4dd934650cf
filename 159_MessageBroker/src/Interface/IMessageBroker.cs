using System;

namespace MessageBroker.Interface {
    /// <summary>
    /// メッセージを送信するメッセージブローカーのインターフェース
    /// </summary>
    public interface IMessageBroker : IDisposable {
        /// <summary>
        /// メッセージを送信する
        /// </summary>
        /// <param name="topic">トピック名</param>
        /// <param name="msg">メッセージ本体</param>
        /// <typeparam name="T">メッセージの型</typeparam>
        void Send<T>(string topic, T msg) where T :class, IMessageBase<T>;
        /// <summary>
        /// メッセージを送信しリクエストIDを取得する
        /// </summary>
        /// <param name="topic">トピック名</param>
        /// <param name="msg">メッセージ本体</param>
        /// <typeparam name="T">メッセージの型</typeparam>
        /// <returns>リクエストID</returns>
        Guid SendWithId<T>(string topic, T msg) where T : class, IMessageBase<T>;
    }
}
