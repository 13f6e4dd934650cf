namespace MessageBroker.Interfaces.Exception {
    /// <summary>
    /// モジュールを終了するメッセージが来た場合の例外
    /// </summary>
    public class CloseModuleMessageException : System.Exception {
        /// <summary>
        /// モジュールを終了するメッセージが来た場合の例外のコンストラクタ
        /// </summary>
        /// <param name="messages">終了メッセージ</param>
        public CloseModuleMessageException(string messages) : base(messages) { }
    }
}
