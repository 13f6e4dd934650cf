/*
 * Takes a message from the router's topic, asks the route service for its next topic, logs that
 * choice and forwards the message there.
 */
using CommonModule;
using Logger.Interfaces;
using MessageBroker.Interfaces;
using RouteMessages.Interfaces.Base;

namespace RouteMessages.Service
{
    class Application : ManagedAppModuleBase
    {
        private readonly IRouteMessage _routeMessage;

        public Application(ILogger<Application> logger,
            IMessageBroker broker,
            IRouteMessage routeMessage)
            : base(logger, broker)
        {
            _routeMessage = routeMessage;
        }


        /// <summary>
        /// Each call moves one message in three steps: receive, choose the destination, send the
        /// same message on.
        /// </summary>
        public override void Run()
        {
            var message = Broker.Receive(NameOfModuleTopic);
            var topic = _routeMessage.GetNextTopic(message);
            Logger.LogTrace($"Следующий топик [{topic}] для сообщения [{message}]");
            Broker.Send(topic, message);
        }


        /// <summary>
        /// Run receives from this shared configured topic.
        /// </summary>
        public override string NameOfModuleTopic => MessageBroker.Interfaces.Config.TopicsName.RouterTopicName;
    }
}
