/*
 * Broker message reporting document-flow state: a nullable NeedConfirm flag, the overall
 * DocFlowState and one TransState entry per transaction. The entries are read from JSON as a List
 * of TransState.
 */
using System.Collections.Generic;
using CommonModule.Interfaces.TransInfo;
using Common.Interfaces.Enums;
using Helper.Static.Serialization.Converter;
using MessageBroker.Messages.Base;
using Newtonsoft.Json;

namespace MessageBroker.Messages.Dto.TransInfo
{
    public class DocFlowStates : MessageBase<DocFlowStates>, IDocFlowStates
    {
        public bool? NeedConfirm { get; set; }
        public DocFlowState DocFlowCommonState { get; set; }
        [JsonConverter(typeof(ConcreteTypeConverter<List<TransState>>))]
        public IEnumerable<ITransState> TransStates { get; set; }
    }
}
