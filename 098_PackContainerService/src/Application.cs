/*
 * Each Run call handles one message. It takes a transaction description from this module's topic,
 * records this step in the message's operation history, has the injected packer build a container
 * result, logs that result as JSON and forwards it to the shared result topic.
 */
using Common.Interfaces;
using Common;
using Helper.Static.Serialization;
using CommonModule;
using Logger.Interfaces;
using MessageBroker.Interfaces;
using MessageBroker.Interfaces.Config;
using MessageBroker.Messages.Base;
using MessageBroker.Messages.Dto.TransInfo;
using PackContainer.Interfaces;

namespace PackContainer.Service
{
    internal class Application : CommonModule.ManagedAppModuleBase
    {
        private readonly ICreatePack _createPack;
        
        public Application(
            ILogger<Application> logger,
            IMessageBroker broker, 
            ICreatePack createPack) 
            : base(logger, broker)
        {
            _createPack = createPack;
        }

        public override void Run()
        {
            var topicResultMsg = Broker.Receive<TransInfo>(NameOfModuleTopic);
            topicResultMsg.HistoryOfOperation.AddNewOperation(NameOfModuleTopic);

            Logger.LogInfo($"Пришли в модуль по работе с очередью [{NameOfModuleTopic}] со стратегией [{topicResultMsg.StrategyName}]");

            // The cast needs the packer to return a TransBuildResult; any other result type throws
            // InvalidCastException here, so nothing is sent.
            var transResult = (TransBuildResult)_createPack.CreateTransResult(topicResultMsg);

            Logger.LogInfo($"Данные о сгенерированном контейнере [{JsonSerializationHelper.JsonSerialize(transResult, true)}]");

            Broker.Send(TopicsName.ResultTopicName, transResult);
        }

        public override string NameOfModuleTopic => TopicsName.PackContainerTopicName;
    }
}
