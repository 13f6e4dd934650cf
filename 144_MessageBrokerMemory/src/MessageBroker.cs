/*
 * Passes JSON-serialized messages between components in one process through a queue per topic. A
 * topic's queue is created the first time anyone calls Receive on it. The typed Send and
 * SendWithId serialize the message and enqueue it, and Receive polls the queue, then checks each
 * message for a close flag. SendCloseAll, which Dispose also calls, pushes a close message into
 * every known topic, so a receiver that dequeues one throws CloseModuleMessageException.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using MessageBroker.Interface;
using MessageBroker.Interfaces.Exception;
using MessageBroker.Messages.Base;
using Helper.Static.Common.Serialization;
using Microsoft.Extensions.Logging;

namespace MessageBroker.Memory
{
    public class MessageBroker : IMessageBroker, IDisposable, IMessageBrokerOperator
    {
        private readonly ILogger<MessageBroker> _logger;

        /// <summary>
        /// Maps each topic name to its queue of serialized messages; receivers of one topic share
        /// that queue, so each message is dequeued by only one of them.
        /// </summary>
        private readonly ConcurrentDictionary<string, ConcurrentQueue<string>> _subscriberSockets;
        private bool _isAlreadyClose;

        public MessageBroker(ILogger<MessageBroker> logger)
        {
            _logger = logger;
            _subscriberSockets = new ConcurrentDictionary<string, ConcurrentQueue<string>>();
        }


        public void Send<T>(string topic, T msg) where T : class, IMessageBase<T>
        {
            Send(topic, JsonSerializerHelper.JsonSerialize(msg, true));
        }

        public Guid SendWithId<T>(string topic, T msg) where T : class, IMessageBase<T>
        {
            var newId = Guid.NewGuid();
            // The id is written into the message before serialization, so it travels inside the
            // JSON and is also returned to the caller.
            msg.RequestId = newId;
            Send(topic, JsonSerializerHelper.JsonSerialize(msg, true));
            return newId;
        }

        public async Task<T> Receive<T>(string topic, CancellationToken token) where T : class, IMessageBase<T>
        {
            var (message, _) = await ReceiveWithMessage<T>(topic, token);
            return message;
        }

        public async Task<(T,string)> ReceiveWithMessage<T>(string topic, CancellationToken token) where T : class, IMessageBase<T>
        {
            var jsonMessage = await Receive(topic, token);
            return (JsonSerializerHelper.JsonDeserialize<T>(jsonMessage), jsonMessage);
        }

        public async Task<string> Receive(string topic, CancellationToken token)
        {
            var socket = _subscriberSockets.GetOrAdd(topic, _ => new ConcurrentQueue<string>());
            string message;
            // Polls about once per millisecond until a message arrives; cancelling the token ends
            // the wait with an OperationCanceledException.
            while (!socket.TryDequeue(out message))
            {
                token.ThrowIfCancellationRequested();
                await Task.Delay(TimeSpan.FromMilliseconds(1), token);
            }

            ThrowCloseModuleException(message);
            return message;
        }

        public void SendCloseAll()
        {
            if (_isAlreadyClose)
            {
                return;
            }
            _isAlreadyClose = true;

            _logger.LogInformation("Сообщение на закрытие начало");
            foreach (var topic in _subscriberSockets.Keys)
            {
                Send(topic, new CloseMessage { IsNeedClose = true });
            }
            _logger.LogInformation("Сообщение на закрытие КОНЕЦ");
        }

        public void Dispose()
        {
            SendCloseAll();
        }

        private void Send(string topic, string msg)
        {
            // Sending to a topic that no one has received on yet throws, because only Receive
            // creates queues.
            if (!_subscriberSockets.ContainsKey(topic))
            {
                throw new Exception($"Нет подписчиков на топика [{topic}]");
            }

            _subscriberSockets[topic].Enqueue(msg);
        }


        private void ThrowCloseModuleException(string message)
        {
            // Every incoming message is parsed as a CloseMessage; an ordinary message is passed
            // back to the caller as long as its IsNeedClose comes out false.
            var closeMessage = JsonSerializerHelper.JsonDeserialize<global::MessageBroker.Messages.Base.CloseMessage>(message);

            if (closeMessage.IsNeedClose)
            {
                throw new CloseModuleMessageException("Пора закрываться!");
            }
        }
    }
}
