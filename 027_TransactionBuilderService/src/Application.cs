/*
 * Handles one transaction-building step per Run call: it receives a TransBuildInfo command from
 * this module's own topic, passes it to the injected transaction builder, adds this topic to the
 * built message's operation history, and forwards the message to the router topic, logging on
 * arrival and before sending.
 */
using Common;
using Common.Interfaces;
using CommonModule;
using CommonModule.Interfaces.MsgInterfaces;
using Logger.Interfaces;
using MessageBroker.Interfaces;
using MessageBroker.Interfaces.Config;
using MessageBroker.Messages.Base;
using MessageBroker.Messages.Dto.TransInfo;
using TransactionBuilder.Interfaces.Base;

namespace TransactionBuilder.Service;

/// <summary>
/// Приложение
/// </summary>
public class Application : ManagedAppModuleBase
{
    /// <summary>
    /// Конструктор
    /// </summary>
    /// <param name="logger">Логгер</param>
    /// <param name="broker">Сервис по работе с очередями</param>
    /// <param name="transactBuilder">Построитель топика по транзакциям</param>
    public Application(
        ILogger<Application> logger,
        IMessageBroker broker,
        ITransactionBuilder transactBuilder)
        : base(logger, broker) => _transactBuilder = transactBuilder;

    /// <summary>
    /// Set once by the constructor and used by every Run call.
    /// </summary>
    private readonly ITransactionBuilder _transactBuilder;

    /// <summary>
    /// Запустить
    /// </summary>
    public override void Run()
    {
        // The raw body comes back through the out parameter and is used only in the arrival log.
        var command = Broker.Receive<TransBuildInfo>(NameOfModuleTopic, out var body);

        Logger.LogInfo($"Пришли в модуль по работе с очередью [{
            NameOfModuleTopic}] со стратегией [{command.StrategyName}] и следующими данными [{body}]");

        var msg = _transactBuilder.Build(command);

        // Recorded before sending, so the message reaching the router already lists this step in
        // its history.
        msg.HistoryOfOperation.AddNewOperation(NameOfModuleTopic);

        Logger.LogInfo($"На пути к модулю роутера после очереди [{
            NameOfModuleTopic}] со стратегией [{command.StrategyName}]");

        // Sent as TransInfo.
        Broker.Send(TopicsName.RouterTopicName, (TransInfo)msg);
    }

    /// <summary>
    /// Наименование топика своего модуля
    /// </summary>
    public override string NameOfModuleTopic => TopicsName.TransBuilderTopicName;
}
