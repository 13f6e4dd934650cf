using Common.Interfaces;
using CommonModule;
using CryptoOperations.Interfaces.Base;
using Logger.Interfaces;
using MessageBroker.Interfaces;
using MessageBroker.Interfaces.Config;
using MessageBroker.Messages.Base;

namespace CryptoOperations.Service;

internal class Application : ManagedAppModuleBase
{
    private readonly ICrypto _cryptoOperations;

    public Application(ILogger<Application> logger, IMessageBroker broker, ICrypto cryptoOperations) : base(logger, broker)
    {
        _cryptoOperations = cryptoOperations;
    }

    /// <summary>
    ///     Имя топика в который падают сообщения для обработки модулем шифрования
    /// </summary>
    public override string NameOfModuleTopic => TopicsName.CryptoTopicName;

    /// <summary>
    /// Handles one message per call: take it from this module's own topic, apply crypto, record the
    /// step, then pass it to the router.
    /// </summary>
    public override void Run()
    {
        var transInfo = Broker.Receive<TransInfo>(NameOfModuleTopic);

        Logger.LogInfo($"Пришли в модуль по работе с очередью [{NameOfModuleTopic}] со стратегией [{transInfo.StrategyName}]");
        //Заходим в куб, работаем...
        _cryptoOperations.MakeCryptoOperation(transInfo);
        //Обновляем историю операции
        transInfo.HistoryOfOperation.AddNewOperation(NameOfModuleTopic);
        // Reached only if the crypto operation returns without throwing. The history step is added
        // after it, so a message that reaches the router never lists this step unfinished.
        Logger.LogInfo($"На пути к модулю роутера после очереди [{NameOfModuleTopic}] со стратегией [{transInfo.StrategyName}]");
        //Отправляем в очередь роутера для дальнейшего прохождения по сторожам
        Broker.Send(
                    TopicsName.RouterTopicName,
                    transInfo
                   );
    }
}
