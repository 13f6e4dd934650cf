/*
 * Handles one step for the message-error queue. Run takes a TransInfo from this module's topic and
 * passes it to the injected error handler. It then records the topic in the message's operation
 * history and forwards the message to the router topic.
 */
using CommonModule;
using Logger.Interfaces;
using MessageBroker.Interfaces;
using MessageBroker.Messages.Base;
using Common; using System.Collections.Generic; using System.Linq; using System.Text;
using MsgErrorHandler.Interfaces.Base;
using MsgErrorHandler.Interfaces.Internal;

namespace MsgErrorHandler.Service
{
  public class Application:ManagedAppModuleBase
  {
    private readonly IMsgErrorHandler _msgErrorHandler;

    public Application(ILogger<ManagedAppBase> logger, IMessageBroker broker,IMsgErrorHandler msgErrorHandler) : base(logger, broker)
    {
      _msgErrorHandler = msgErrorHandler;
    }

    public override string NameOfModuleTopic 
    { 
      get
      {
        return MessageBroker.Interfaces.Config.TopicsName.MsgErrProcessing;
      }
    }

    public override void Run()
    {
      var transInfo = Broker.Receive<TransInfo>(NameOfModuleTopic);
      Logger.LogInfo($"Пришли в модуль по работе с очередью [{NameOfModuleTopic}] со стратегией [{transInfo.StrategyName}]" );
      // The handler may act on the message before it is logged onward, so the router receives
      // whatever state OperateWithInputMsg leaves in transInfo.
      _msgErrorHandler.OperateWithInputMsg(transInfo);
     
      // The history entry is added only after the handler returns, so it is recorded only if
      // OperateWithInputMsg completes without throwing.
      transInfo.HistoryOfOperation.AddNewOperation(NameOfModuleTopic);

      Logger.LogInfo($"На пути к модулю роутера после очереди [{NameOfModuleTopic}] со стратегией [{transInfo.StrategyName}]");
      Broker.Send(MessageBroker.Interfaces.Config.TopicsName.RouterTopicName, transInfo);
    }
  }
}
