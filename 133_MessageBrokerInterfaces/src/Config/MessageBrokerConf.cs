/*
 * Holds fixed settings for the message broker: one loopback TCP endpoint and the topic names that
 * modules pass as routing keys. Each getter returns a string literal, so every caller sees the
 * same value and nothing can change it at runtime.
 */
namespace MessageBroker.Interfaces.Config
{
    public static class MessageBrokerConf
    {
        /// <summary>
        /// The endpoint is loopback port 5555, so a broker and its modules must share one machine.
        /// </summary>
        public static string ConnectAddress { get { return "tcp://127.0.0.1:5555"; } }
    }

    public static class TopicsName
    {
        public static string UnpackTopicName { get { return "unpackTopic"; } }

        public static string RouterTopicName { get { return "routerTopic"; } }

        public static string StorageTopicName { get { return "storageTopic"; } }

        public static string CryptoTopicName { get { return "cryptoTopic"; } }

        public static string TransBuilderTopicName { get { return "transBuilderFactoryTopic"; } }

        public static string DocFlowBuilder { get { return "docFlowTopic"; } }

        public static string ErrorHandlerTopicName { get { return "errHandlerTopic"; } }

        public static string ResultTopicName { get { return "resultTopic"; } }

        public static string PackContainerTopicName { get { return "pack"; } }

        public static string MsgErrProcessing { get { return "msgErrorProc"; } }

        public static string MkValidateTopicName { get { return "mktopic"; } }
    }
}
