using System.Threading;
using System.Threading.Tasks;
using MessageBroker.Interfaces.Exception;

namespace MessageBroker.Interface {
    /// <summary>
    /// コンシューマとして動作するメッセージブローカー
    /// </summary>
    public interface IMessageBrokerOperator : IMessageBroker {
        /// <summary>
        /// 関連する全てのモジュールへ終了メッセージを送信する
        /// </summary>
        void SendCloseAll();
        /// <summary>
        /// メッセージを受け取る
        /// </summary>
        /// <param name="topic">受け取りたいトピック</param>
        /// <param name="token">ストリームに対するキャンセルトークン</param>
        /// <typeparam name="T">メッセージの型</typeparam>
        /// <returns>メッセージ</returns>
        /// <exception cref="CloseModuleMessageException"></exception>
        /// <exception cref="TaskCanceledException"></exception>
        Task<T> Receive<T>(string topic, CancellationToken token) where T : class, IMessageBase<T>;
        /// <summary>
        /// メッセージを受け取る
        /// </summary>
        /// <param name="topic">受け取りたいトピック</param>
        /// <param name="token">ストリームに対するキャンセルトークン</param>
        /// <exception cref="CloseModuleMessageException"></exception>
        /// <exception cref="TaskCanceledException"></exception>
        /// <returns>メッセージ、返信先のキュー名</returns>
        Task<(T,string)> ReceiveWithMessage<T>(string topic, CancellationToken token) where T : class, IMessageBase<T>;
        /// <summary>
        /// メッセージを受け取る
        /// </summary>
        /// <param name="topic">受け取りたいトピック</param>
        /// <param name="token">ストリームに対するキャンセルトークン</param>
        /// <returns>メッセージ</returns>
        /// <exception cref="CloseModuleMessageException"></exception>
        /// <exception cref="TaskCanceledException"></exception>
        Task<string> Receive(string topic, CancellationToken token);
    }
}
