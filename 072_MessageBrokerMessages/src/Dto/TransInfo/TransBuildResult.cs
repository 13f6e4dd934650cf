/*
 * Broker message with the result of building a container: a content reference to the resulting
 * package, the department and the container name. It also carries a dictionary of string lists,
 * the flow and transaction identifiers, a message id, an error code and a message text.
 */
using System.Collections.Generic;
using Common.Interfaces.Support;
using CommonModule.Interfaces.Base;
using CommonModule.Interfaces.MsgInterfaces;
using Common.Interfaces.Enums;
using Helper.Static.Serialization.Converter;
using MessageBroker.Messages.Base;
using MessageBroker.Messages.Dto.PackageDesc.DocDesc;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace MessageBroker.Messages.Dto.TransInfo
{
    public class TransBuildResult : MessageBase<TransBuildResult>, ITransBuildResult
    {
        [JsonConverter(typeof(ConcreteTypeConverter<Content>))]
        public IContentInfo ResPackage { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public DepartmentType Department { get; set; }

        public string NameOfContainer { get; set; }

        public Dictionary<string, List<string>> MkDictionary { get; set; }

        public string DocFlowId { get; set; }
        public int DocFlowType { get; set; }
        public int TranType { get; set; }
        public string MsgId { get; set; } = null;
        /// <summary>
        /// Get-only with an initializer, so it stays 0. Json.NET has no setter to call when reading
        /// JSON, unlike Message, which is settable.
        /// </summary>
        public int ErrorCode { get; } = 0;
        public string Message { get; set; } = "Контейнер создан";
    }
}
