/*
 * Runs a derived module's parameterless Run() again and again until the cancellation token fires
 * or a CloseModuleMessageException is thrown. Any other exception is logged. Its message and the
 * messages of all nested inner exceptions are joined into one text. That text is sent through the
 * broker to the error-handler topic as a RawErrorMessage with code 1, using NameOfModuleTopic as
 * the source. Derived classes supply Run() and NameOfModuleTopic.
 */
using System;
using System.Text;
using System.Threading;
using Common;
using Logger.Interfaces;
using MessageBroker.Interfaces;
using MessageBroker.Interfaces.Exception;
using MessageBroker.Messages.Base;

namespace CommonModule
{
    public abstract class ManagedAppModuleBase : ManagedAppBase
    {
        protected readonly IMessageBroker Broker;

        public CancellationToken Token { get; private set; }
        protected ManagedAppModuleBase(ILogger<ManagedAppBase> logger, IMessageBroker broker)
            : base(logger)
        {
            Broker = broker;
        }

        public override void Run(CancellationToken token)
        {
            // Stored before the first pass so the derived Run() can read the same token through
            // Token.
            Token = token;
            // Each pass is one Run() call; after a handled error the loop starts the next pass.
            while (token.IsCancellationRequested == false)
                try
                {
                    this.Run();
                }
                //обработка закрытия модуля
                catch (CloseModuleMessageException)
                {
                    this.Logger.LogInfo("Передано сообщение с просьбой закрытия!");
                    // Ends the loop even though the token was not cancelled.
                    break;
                }
                catch (Exception ex)
                {
                    this.Logger.LogError(ex, $"Ошибка в модуле {NameOfModuleTopic}");

                    //вложенные ошибки
                    Exception ieex = ex.InnerException;
                    // For example, an outer error "A" wrapping "B" wrapping "C" gives "A", then
                    // "B" and then "C", each preceded by a newline and a header line.
                    var messageString = new StringBuilder(ex.Message);
                    while (ieex != null)
                    {
                        if (ex.InnerException != null)
                        {
                            messageString.Append($"\nВнутреннее исключение:\n{ieex.Message}");
                            ieex = ieex.InnerException;
                        }
                    }

                    var resultModel = new RawErrorMessage
                    {
                        Source = this.NameOfModuleTopic,
                        Error = messageString.ToString(),
                        ErrorCode = 1
                    };

                    // A failed send is only logged, so a failed report does not end the loop.
                    try
                    {
                        this.Logger.LogTrace("Попытка отправить данные в топик результата");

                        Broker.Send(MessageBroker.Interfaces.Config.TopicsName.ErrorHandlerTopicName, resultModel);

                        this.Logger.LogTrace("Данные отправлены");
                    }
                    catch (Exception e)
                    {
                        this.Logger.LogError(e, "Ошибка при попытке отправить сообщение в результирующую очередь");
                    }
                }
        }

        public abstract void Run();

        public abstract string NameOfModuleTopic { get; }
    }
}
