using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using MessageBroker.Interface;
using BackgroundService;

namespace MessageBroker.WorkerService
{
    /// <summary>
    /// Базовая реализация для работы с очередями сообщений.
    /// </summary>
    public abstract class MessageBrokerAdapter<T> : TxBackgroundService
        where T : class, IMessageBase<T>
    {
        /// <summary>
        /// Имя очереди для обработки.
        /// </summary>
        protected abstract string OperateQueueName { get; }

        private readonly IMessageBrokerOperator _messageBrokerOperator;
        private readonly ILogger<MessageBrokerAdapter<T>> _logger;

        /// <summary>
        /// Исполнить операцию над объектом полученным из сообщения.
        /// </summary>
        /// <param name="objectOf">Объект полученный из сообщения.</param>
        protected abstract Task ExecuteOperation(T objectOf);

        /// <summary>
        /// Базового класса для всех операеторов которые занимаюься обработкой очередей сообщений.
        /// </summary>
        /// <param name="messageBrokerOperator">Объект для работы с объектом сообщением</param>
        /// <param name="logger">Объект для логгирования</param>
        protected MessageBrokerAdapter(
            IMessageBrokerOperator messageBrokerOperator, ILogger<MessageBrokerAdapter<T>> logger)
            : base()
        {
            _messageBrokerOperator = messageBrokerOperator;
            _logger = logger;
        }

        /// <inheritdoc />
        protected override async Task ExecuteAsync(CancellationToken token)
        {
            // Cancellation is checked only before each receive.
            while (!token.IsCancellationRequested)
            {
                try
                {
                    T receiveObject = await _messageBrokerOperator.Receive<T>(OperateQueueName, token);

                    await ExecuteOperation(receiveObject);
                }
                catch (TaskCanceledException)
                {
                    _logger.LogInformation("Сообщение с просьбой закрытия для очереди с именем [{0}]", OperateQueueName);
                    // Rethrowing lets cancellation end the task. Otherwise the general handler
                    // below would log it as an error and swallow it.
                    throw;
                }
                catch (Exception e)
                {
                    _logger.LogError(e, "Ошибка при обработки сообщения из очереди [{0}]", OperateQueueName);
                }
            }
        }
    }
}
