/*
 * Links a transaction to related ones. Each TransRelative names a circulation type and a
 * transaction type, both TypeOf, plus a message id. TransRelativeInfo keeps separate lists of
 * parent and child relations.
 */
using System.Collections.Generic;
using CommonModule.Interfaces.MsgInterfaces.TransRelative;
using CommonModule.Interfaces.PackageDesc.Common;
using Helper.Static.Serialization.Converter;
using MessageBroker.Messages.Dto.PackageDesc.Common;
using Newtonsoft.Json;

namespace MessageBroker.Messages.Dto.TransInfo.TransRelative
{
    public class TransRelative : ITransRelative
    {
        [JsonConverter(typeof(ConcreteTypeConverter<TypeOf>))]
        public ITypeOf DocCircType { get; set; }

        [JsonConverter(typeof(ConcreteTypeConverter<TypeOf>))]
        public ITypeOf TransType { get; set; }

        public string MsgId { get; set; }
    }

    public class TransRelativeInfo : ITransRelativeInfo
    {
        /// <summary>
        /// Both lists are read from JSON as a List of TransRelative and have no initializer, so
        /// they stay null unless they are set.
        /// </summary>
        [JsonConverter(typeof (ConcreteTypeConverter<List<TransRelative>>))]
        public IEnumerable<ITransRelative> TransParentsData { get; set; }

        [JsonConverter(typeof(ConcreteTypeConverter<List<TransRelative>>))]
        public IEnumerable<ITransRelative> TransChildsData { get; set; }

    }
}
