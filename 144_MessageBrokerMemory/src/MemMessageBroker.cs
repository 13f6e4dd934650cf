/*
 * An in-process message broker that keeps one queue of JSON strings per topic in a concurrent
 * dictionary. Senders serialize a message and enqueue it on its topic's queue. That queue is
 * created only when someone first receives on the topic, so a receiver must start before anything
 * is sent. Each received string is checked as a close message, and a close message becomes an
 * exception that stops the receiving module.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using Helper.Static.Serialization;
using Logger.Interfaces;
using MessageBroker.Interfaces;
using MessageBroker.Interfaces.Exception;
using MessageBroker.Messages.Base;

namespace MessageBroker.Memory
{
    /// <summary>
    /// Брокер сообщений через очередь на потокобезопасной коллекции
    /// </summary>
    public class MemMessageBroker : IMessageBroker
    {
        private readonly ILogger<MemMessageBroker> _logger;
        /// <summary>
        /// Keys are topic names, and each queue holds serialized messages waiting for a receiver.
        /// </summary>
        private readonly ConcurrentDictionary<string, ConcurrentQueue<string>> _subscriberSockets;

        public MemMessageBroker(ILogger<MemMessageBroker> logger)
        {
            _logger = logger;
            _subscriberSockets = new ConcurrentDictionary<string, ConcurrentQueue<string>>();
        }

        public void Send<T>(string topic, T msg) where T : MessageBase<T>
        {
            Send(topic, msg.JsonSerialize(true));
        }

        /// <summary>
        /// Отправка сообщения с идентификатором, что позволит работать запрос-ответ патерну
        /// </summary>
        public Guid SendWithId<T>(string topic, T msg) where T : MessageBase<T>
        {
            var requestId = Guid.NewGuid();
            // The id is set before serialization, so it travels inside the JSON and the caller can
            // match a reply by it.
            msg.RequestId = requestId;
            Send(topic, msg.JsonSerialize(true));
            return requestId;
        }

        public void Send(string topic, string msg)
        {
            // A topic no Receive call has registered has no queue, so sending to it throws instead
            // of dropping the message.
            if (!_subscriberSockets.ContainsKey(topic))
            {
                throw new Exception("Нет подписчиков на топика [" + topic + "]");
            }
            _subscriberSockets[topic].Enqueue(msg);

        }

        public T Receive<T>(string topic) where T : MessageBase<T>
        {
            string msg;
            return Receive<T>(topic, out msg);
        }

        public T Receive<T>(string topic, out string msg) where T : MessageBase<T>
        {
            msg = Receive(topic);
            ThrowCloseModuleException(msg);
            // A null or empty string yields null rather than a deserialized message.
            if (!String.IsNullOrEmpty(msg))
            {
                return msg.JsonDeserialize<T>();
            }
            return null;
        }

        public string Receive(string topic)
        {
            var queue = _subscriberSockets.GetOrAdd(topic, s => new ConcurrentQueue<string>());

            string msg;
            // This polls every millisecond with no timeout, blocking the calling thread until a
            // message can be dequeued.
            while (!queue.TryDequeue(out msg))
            {
                Thread.Sleep(1);
            }
            ThrowCloseModuleException(msg);

            return msg;
        }

        /// <summary>
        /// Отправить сообщения о необходимости закрытия
        /// </summary>
        public void SendCloseAll()
        {
            _logger.LogInfo("Сообщение на закрытие начало");
            // Each topic gets one close message, so only one of several receivers sharing a queue
            // sees it.
            foreach (string topic in _subscriberSockets.Keys)
            {
                Send(topic, new CloseMessage {IsNeedClose = true});
            }
            _logger.LogInfo("Сообщение на закрытие КОНЕЦ");
        }

        /// <summary>
        /// Прерывать выполнение, если пришло сообщение о необходимости закрыться
        /// </summary>
        private void ThrowCloseModuleException(string message)
        {
            // Every message, ordinary or not, is read as a close message, and only a true flag
            // stops the receiver.
            var closeMessage = message.JsonDeserialize<CloseMessage>();
            if (closeMessage.IsNeedClose)
            {
                throw new CloseModuleMessageException("Пора закрываться!");
            }
        }
        
        public void Dispose()
        {
        }

    }
}
