/*
 * Processes one message per Run call. It receives a TransInfo from this module's topic, has the
 * document-flow builder record its history, appends this topic to the message's operation history
 * and forwards the message to the router topic.
 */
using CommonModule;
using CommonModule.Interfaces.MsgInterfaces;
using DocFlowBuilder.Interfaces;
using Logger.Interfaces;
using MessageBroker.Interfaces;
using MessageBroker.Interfaces.Config;
using MessageBroker.Messages.Base;

namespace DocFlowBuilder.Service
{
    public class Application : ManagedAppModuleBase
    {
        private readonly IDocFlowBuilder _docFlowBuilder;

        public Application(ILogger<Application> logger, IMessageBroker broker, IDocFlowBuilder docFlowBuilder)
            : base(logger, broker)
        {
            _docFlowBuilder = docFlowBuilder;
        }

        public override string NameOfModuleTopic
        {
            get { return TopicsName.DocFlowBuilder; }
        }

        public override void Run()
        {
            var message = Broker.Receive<TransInfo>(NameOfModuleTopic);

            Logger.LogInfo($"Пришли в модуль по работе с очередью [{NameOfModuleTopic}]" +
                        $" со стратегией [{message.StrategyName}]");

            _docFlowBuilder.MakeDocFlowHistory(message);

            // This comes after MakeDocFlowHistory, so the step is recorded only once the builder
            // has returned without throwing.
            message.HistoryOfOperation.AddNewOperation(this.NameOfModuleTopic);

            Logger.LogInfo($"На пути к модулю роутера после очереди [{NameOfModuleTopic}] " +
                         $"со стратегией [{message.StrategyName}]");
            // Sending the same message instance onward passes both the built history and the new
            // operation entry to the router.
            Broker.Send(TopicsName.RouterTopicName, message);
        }
    }
}
