namespace MessageBroker.Interface.Constant {
    /// <summary>
    /// キュー名を格納しているクラス
    /// </summary>
    public static class QueueName {
        /// <summary>
        /// マークシート キュー
        /// </summary>
        public static string MkQueue => "formatCheck";
    }
}
