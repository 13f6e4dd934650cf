/*
 * Handles one message per Run call: receives transfer info from the storage topic, saves it
 * through the injected storage, records this step in its history and forwards it to the router
 * topic.
 */
using Common;
using CommonModule;
using CommonModule.Interfaces.MsgInterfaces;
using Logger.Interfaces;
using MessageBroker.Interfaces;
using MessageBroker.Interfaces.Config;
using MessageBroker.Messages.Base;
using Storage.Interfaces.Base;

namespace Storage.Service
{
    internal class Application : ManagedAppModuleBase
    {
        private readonly IStorage _storage;

        public Application(ILogger<ManagedAppBase> logger, IMessageBroker broker, IStorage storage) : base(logger, broker) 
            => _storage = storage;

        public override string NameOfModuleTopic => TopicsName.StorageTopicName;
        public override void Run()
        {
            var trInf = Broker.Receive<TransInfo>(NameOfModuleTopic);
            Logger.LogInfo($"Пришли в модуль по работе с очередью [{NameOfModuleTopic}] со стратегией [{trInf.StrategyName}]");

            // If the received object does not implement ITransInfo, this cast throws
            // InvalidCastException.
            _storage.SaveDocTransInfToStorage((ITransInfo)trInf);
            // The history is appended only after saving, so an exception from the save leaves the
            // message unmarked and unsent.
            trInf.HistoryOfOperation.AddNewOperation(NameOfModuleTopic);

            Logger.LogInfo($"На пути к модулю роутера после очереди [{NameOfModuleTopic}] со стратегией [{trInf.StrategyName}]");
            Broker.Send(TopicsName.RouterTopicName, trInf);
        }
    }
}
