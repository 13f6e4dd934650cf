/*
 * Generic base for broker messages. Every message carries a RequestId, and TypeName returns the
 * name of T, so a TransInfo gives "TransInfo". TypeName is left out of JSON.
 */
using System;
using CommonModule.Interfaces.MessagesInterfaces.Base;
using Newtonsoft.Json;

namespace MessageBroker.Messages.Base
{
    public abstract class MessageBase<T>  : IMessageBase<T>, global::MessageBroker.Interface.IMessageBase<T> where T : class
    {
        public System.Guid RequestId { get; set; }

        [JsonIgnore]public string TypeName => typeof(T).Name;
    }
}
