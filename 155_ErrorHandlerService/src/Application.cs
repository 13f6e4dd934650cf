/*
 * Runs the error-handler module as a loop: each RawErrorMessage received from the module's own
 * topic goes to the injected IErrorHandler, and the result is logged and sent to the result topic
 * as a TransResult. The loop ends on cancellation or a close-module message, while any other
 * exception is logged and the loop continues.
 */
using Common;
using CommonModule;
using ErrorHandler.Interfaces;
using Helper.Static.Serialization;
using Logger.Interfaces;
using MessageBroker.Interfaces;
using MessageBroker.Interfaces.Config;
using MessageBroker.Messages.Base;
using MessageBroker.Messages.Dto.TransInfo.Result;
using System.Threading;

namespace ErrorHandler.Service
{
    public class Application : ManagedAppModuleBase
    {
        private readonly IErrorHandler _errHandler;

        public Application(ILogger<Application> logger, IMessageBroker broker, IErrorHandler errHandler) 
            : base(logger, broker) 
        {
            _errHandler = errHandler;
        }

        public override void Run(CancellationToken token)
        {
            #region Logic

            // Cancellation is checked only before each receive, so a pass already under way runs
            // to its end first.
            while (!token.IsCancellationRequested)
            {
                try
                {
                    //1)Ищем данные
                    var request = Broker.Receive<RawErrorMessage>(NameOfModuleTopic);

                    //2) Выполняем обработку данных
                    var result = _errHandler.Handle(request);

                    //3) Выгружаем результат в дальнейший топик
                    Logger.LogTrace($"Данные для {TopicsName.ResultTopicName} [{result.JsonSerialize(true)}]");
                    Broker.Send(TopicsName.ResultTopicName, (TransResult)result);
                }
                catch (MessageBroker.Interfaces.Exception.CloseModuleMessageException)
                {
                    Logger.LogInfo("Передано сообщение с просьбой закрытия!");
                    break;
                }
                catch(System.Exception ex)
                {
                    // Other failures are only logged, so one bad message does not stop the module
                    // and the loop goes on to the next receive.
                    Logger.LogError(ex, $"Ошибка в  попытке отправить сообщение об ошибки в топик результирующего сообщения {TopicsName.ResultTopicName}");
                }
            }
            #endregion
        }

        /// <summary>
        /// This overload does nothing; the work happens only in Run(CancellationToken).
        /// </summary>
        public override void Run() {}

        /// <summary>
        /// Наименование топика
        /// </summary>
        public override string NameOfModuleTopic => TopicsName.ErrorHandlerTopicName;
    }
}
