/*
 * Broker message with the inputs for building a transaction: strategy name, document-flow id and
 * type, department, and a transaction type code. It also carries the list of documents to create,
 * the input transaction data and free-form support info keyed by string.
 */
using System.Collections.Generic;
using CommonModule.Interfaces.Input;
using CommonModule.Interfaces.MsgInterfaces.TransBuildInfo;
using Common.Interfaces.Enums;
using Helper.Static.Serialization.Converter;
using MessageBroker.Messages.Base;
using MessageBroker.Messages.Dto.PackageDesc.Input;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace MessageBroker.Messages.Dto.TransInfo
{
    public class TransBuildInfo : MessageBase<TransBuildInfo>, ITransBuildInfo
    {
        public string StrategyName { get; set; }
        public string DocFlowId { get; set; }
        /// <summary>
        /// StringEnumConverter writes the department as the enum member's name rather than its
        /// number. Renaming a member therefore changes the JSON that is exchanged.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public DepartmentType DepartmentName { get; set; }
        public int TransTypeForCreate { get; set; }

        [JsonConverter(typeof(ConcreteTypeConverter<List<DocsTypeForCreate>>))]
        public IEnumerable<IDocsTypeForCreate> DocsTypeForCreate { get; set; }

        [JsonConverter(typeof(ConcreteTypeConverter<InputTransInfo>))]
        public IInputTransInfo InputTransInfo { get; set; }

        public Dictionary<string, List<string>> InputSupportInfo { get; set; }
        public int DocflowType { get; set; }
    }
}
