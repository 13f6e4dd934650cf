/*
 * Broker message describing a container: the send time and the name. It also carries the saved
 * content reference, rebuilt as Content, the department written as an enum name, and a message id.
 */
using System;
using CommonModule.Interfaces.Input;
using Common.Interfaces.Enums;
using Common.Interfaces.Support;
using MessageBroker.Messages.Base;
using MessageBroker.Messages.Dto.PackageDesc.DocDesc;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace MessageBroker.Messages
{
    public class InputContainerInfo : MessageBase<InputContainerInfo>, IInputContainerInfo
    {
        /// <summary>
        /// Defaults to the local time at construction. When JSON is read, a DateSended value in the
        /// JSON overwrites it.
        /// </summary>
        public DateTime DateSended { get; set; } = DateTime.Now;
        public string NameOfContainer { get; set; }

        [JsonConverter(typeof(Helper.Static.Serialization.Converter.ConcreteTypeConverter<Content>))]
        public IContentInfo ContainerSavedInfo { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public DepartmentType DepartamentName { get; set; }

        public string MsgId { get; set; } = null;
    }
}
