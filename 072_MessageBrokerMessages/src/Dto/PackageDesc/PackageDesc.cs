/*
 * Top-level description of a transport package: format, flow and program version strings,
 * circulation and transaction types, recipient, sender and sender type. It also holds the list of
 * Doc entries, extra data shared by the package and the transaction status. The interface members
 * carry ConcreteTypeConverter attributes naming their concrete classes so that Json.NET can
 * deserialize them; DocCircType and TransactionType both map to TypeOf.
 */
using System;
using System.Collections.Generic;
using CommonModule.Interfaces.PackageDesc;
using CommonModule.Interfaces.PackageDesc.Common;
using CommonModule.Interfaces.PackageDesc.DocDesc;
using CommonModule.Interfaces.PackageDesc.PackageCommunication;
using Common.Interfaces.Enums;
using MessageBroker.Messages.Dto.PackageDesc.Common;
using MessageBroker.Messages.Dto.PackageDesc.DocDesc;
using MessageBroker.Messages.Dto.PackageDesc.PackageCommunication;
using Newtonsoft.Json;

namespace MessageBroker.Messages.Dto.PackageDesc
{
    public class PackageDesc : IPackageDesc
    {
        
        /// <summary>
        /// PackageDocs starts as an empty List of Doc, so a new instance enumerates zero documents
        /// instead of returning null. CommonPackageExtrData has no initializer and stays null until
        /// it is set.
        /// </summary>
        public PackageDesc()
        {
            PackageDocs = new List<Doc>();
        }

        public string FormatVersion { get; set; }
        public string DocFlowId { get; set; }
        public string ProgrammVersion { get; set; }

        [JsonConverter(typeof(Helper.Static.Serialization.Converter.ConcreteTypeConverter<TypeOf>))]
        public ITypeOf DocCircType { get; set; }

        [JsonConverter(typeof(Helper.Static.Serialization.Converter.ConcreteTypeConverter<TypeOf>))]
        public ITypeOf TransactionType { get; set; }

        [JsonConverter(typeof(Helper.Static.Serialization.Converter.ConcreteTypeConverter<PackageRecepient>))]
        public IPackageRecepient Recepient { get; set; }

        [JsonConverter(typeof(Helper.Static.Serialization.Converter.ConcreteTypeConverter<PackageSenderType>))]
        public IPackageSenderType SenderType { get; set; }

        [JsonConverter(typeof(Helper.Static.Serialization.Converter.ConcreteTypeConverter<PackageSender>))]
        public IPackageSender Sender { get; set; }

        [JsonConverter(typeof(Helper.Static.Serialization.Converter.ConcreteTypeConverter<List<Doc>>))]
        public IEnumerable<IDoc> PackageDocs{ get; set; }

        public Dictionary<string, List<string>> CommonPackageExtrData { get; set; }

        public TransactionState TransStatus { get; set; }

    }
}
