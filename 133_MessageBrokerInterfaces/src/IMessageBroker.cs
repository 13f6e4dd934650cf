/*
 * Defines the broker contract: typed and raw-string sends and receives by topic name, a close-all
 * call, and disposal through IDisposable.
 */
using System;
using MessageBroker.Interfaces.Config;
using MessageBroker.Messages.Base;

namespace MessageBroker.Interfaces
{
    public interface IMessageBroker : IDisposable
    {
        /// <summary>
        /// The self-referencing constraint limits T to types deriving from MessageBase of
        /// themselves.
        /// </summary>
        void Send<T>(string topic, T msg) where T : MessageBase<T>;
        Guid SendWithId<T>(string topic, T msg) where T : MessageBase<T>;
        void Send(string topic, string msg);
        T Receive<T>(string topic) where T : MessageBase<T>;
        T Receive<T>(string topic, out string msg) where T : MessageBase<T>;
        string Receive(string topic);
        void SendCloseAll();
    }
}
