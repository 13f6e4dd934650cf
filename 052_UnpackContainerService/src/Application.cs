/*
 * Runs one pass of the unpack stage. It takes a TransInfo from the unpack topic, passes it to the
 * injected IUnpacker, records this stage in the message's operation history and forwards the same
 * message to the router topic.
 */
using Common;
using Common.Interfaces;
using CommonModule;
using CommonModule.Interfaces.MsgInterfaces;
using Logger.Interfaces;
using MessageBroker.Interfaces;
using MessageBroker.Interfaces.Config;
using MessageBroker.Messages.Base;
using UnpackContainer.Interfaces.Base;

namespace UnpackContainer.Service
{
    class Application : ManagedAppModuleBase
    {
        private readonly IUnpacker _unpacker;
        public Application(ILogger<Application> logger, IMessageBroker broker, IUnpacker unpacker) : base(logger, broker)
        {
            _unpacker = unpacker;
        }
        public override void Run()
        {
            // The out value is used only in the log line below, and all later work uses msg.
            var msg = Broker.Receive<TransInfo>(NameOfModuleTopic, out var data);
            Logger.LogInfo($"Пришли в модуль по работе с очередью [{NameOfModuleTopic}] " +
                $"со стратегией [{msg.StrategyName}] и следующими данными [{data}]");
            _unpacker.UnpackContainer(msg);
            // The history entry is added only after UnpackContainer returns, so an exception
            // thrown during unpacking leaves the history unchanged and sends nothing to the
            // router.
            msg.HistoryOfOperation.AddNewOperation(NameOfModuleTopic);
            Logger.LogInfo($"На пути к модулю роутера после очереди [{NameOfModuleTopic}] " +
                $"со стратегией [{msg.StrategyName}]");

            Broker.Send<TransInfo>(TopicsName.RouterTopicName, msg);
        }
        public override string NameOfModuleTopic { get { return TopicsName.UnpackTopicName; } }
    }
}
