/*
 * Implements a topic-based publish/subscribe broker over NetMQ, with one publisher socket bound to
 * the configured address and one subscriber socket per topic connected back to that same address.
 * Messages are JSON strings sent as two frames, the topic and then the payload. Subscriber sockets
 * are created lazily by Receive, and Send refuses any topic that has no subscriber socket in this
 * instance, so a topic can be sent to only after Receive has been called on it here. Any received
 * payload that deserializes as a CloseMessage with IsNeedClose set raises
 * CloseModuleMessageException, and SendCloseAll uses this to stop every topic's receivers.
 */
using MessageBroker.Interfaces;
using MessageBroker.Interfaces.Config;
using MessageBroker.Interfaces.Exception;
using MessageBroker.Messages.Base;
using System;
using System.Collections.Concurrent;
using System.Text;
using Helper.Static.Serialization;
using Logger.Interfaces;
using NetMQ;
using NetMQ.Sockets;

namespace MessageBroker.ZeroMq
{
    public class MessageBroker : IMessageBroker, IDisposable
    {
        private readonly ILogger<MessageBroker> _logger;
        private readonly PublisherSocket _pubSocket = new PublisherSocket();
        private readonly ConcurrentDictionary<string, SubscriberSocket> _subscriberSockets = new ConcurrentDictionary<string, SubscriberSocket>();

        public MessageBroker(ILogger<MessageBroker> logger)
        {
            _logger = logger;
            // A ZeroMQ publisher drops messages for a subscriber once 10000 are queued for it,
            // rather than blocking the sender.
            _pubSocket.Options.SendHighWatermark = 10000;
            _pubSocket.Bind(MessageBrokerConf.ConnectAddress);
        }

        public void Send<T>(string topic, T msg) where T : MessageBase<T>
        {
            Send(topic, msg.JsonSerialize(true));
        }

        public Guid SendWithId<T>(string topic, T msg) where T : MessageBase<T>
        {
            var id = Guid.NewGuid();
            // The id is set before serialization so that it travels inside the payload and the
            // caller can match it to a reply.
            msg.RequestId = id;
            Send(topic, msg.JsonSerialize(true));
            return id;
        }

        public void Send(string topic, string msg)
        {
            _logger.LogTrace($"Отправка данных в очередь [{topic}]:[{msg}]");

            // The key is added only by Receive, so this checks subscriptions made through this
            // instance.
            if (!_subscriberSockets.ContainsKey(topic))
            {
                throw new Exception($"no one Subscriber to topic {topic}");
            }

            _pubSocket
                .SendMoreFrame(topic)
                .SendFrame(msg);
        }

        public T Receive<T>(string topic) where T : MessageBase<T>
        {
            var message = Receive(topic);
            ThrowCloseModuleException(message);
            // A null or empty payload yields default(T), which is null for these reference message
            // types.
            return string.IsNullOrEmpty(message)
                ? default(T)
                : message.JsonDeserialize<T>();
        }

        public T Receive<T>(string topic, out string msg) where T : MessageBase<T>
        {
            msg = Receive(topic);
            ThrowCloseModuleException(msg);
            return string.IsNullOrEmpty(msg)
                ? default(T)
                : msg.JsonDeserialize<T>();
        }

        public string Receive(string topic)
        {
            // GetOrAdd ensures that concurrent Receive calls for the same topic share a single
            // socket.
            var sb = _subscriberSockets.GetOrAdd(topic, s =>
            {
                var sub = new SubscriberSocket();
                sub.Connect(MessageBrokerConf.ConnectAddress);
                sub.Subscribe(topic);
                return sub;
            });

            // Send writes two frames, topic then payload; messages whose topic frame is not
            // exactly this topic are read and skipped here.
            string message;
            // ZeroMQ subscriptions match by prefix, so a socket subscribed to "ab" also receives
            // "abc" messages. This loop blocks until an exact match arrives.
            while (true)
            {
                var frameTopic = sb.ReceiveFrameString();
                message = sb.ReceiveFrameString(Encoding.UTF8);
                if (frameTopic == topic) break;
            }
            _logger.LogTrace($"Полученны данные из топика [{topic}]:[{message}]");
            ThrowCloseModuleException(message);
            return message;
        }

        /// <summary>
        /// Если сообшение <see cref="CloseMessage"/> кидает исключение для закрытия модуля
        /// </summary>
        /// <param name="message"></param>
        /// <exception cref="CloseModuleMessageException"></exception>
        private void ThrowCloseModuleException(string message)
        {
            var closeMessage = message.JsonDeserialize<CloseMessage>();
            if (closeMessage.IsNeedClose)
            {
                throw new CloseModuleMessageException("Пора закрываться!");
            }
        }

        public void SendCloseAll()
        {
            foreach (var key in _subscriberSockets.Keys)
            {
                // Each key already has a subscriber socket, so this Send passes its subscriber
                // check.
                Send(key, new CloseMessage { IsNeedClose = true });
            }
        }

        public void Dispose()
        {
            // Subscriber sockets are disposed first, and the bound publisher last.
            foreach (var subscriberSocket in _subscriberSockets.Values)
            {
                subscriberSocket.Dispose();
            }
            _pubSocket.Dispose();
        }
    }
}
