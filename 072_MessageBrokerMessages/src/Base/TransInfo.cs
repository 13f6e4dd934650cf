/*
 * Aggregate message describing one transaction: input container and input transaction data,
 * package description, related transactions, strategy name, operation history and result. The
 * interface-typed properties carry ConcreteTypeConverter attributes that name their concrete
 * classes. Json.NET cannot construct an interface on its own, so these attributes are what let the
 * message be rebuilt from JSON.
 */
using CommonModule.Interfaces.Base;
using CommonModule.Interfaces.Input;
using CommonModule.Interfaces.MsgInterfaces;
using CommonModule.Interfaces.MsgInterfaces.TransRelative;
using CommonModule.Interfaces.PackageDesc;
using Helper.Static.Serialization.Converter;
using MessageBroker.Messages.Dto.PackageDesc;
using MessageBroker.Messages.Dto.PackageDesc.Input;
using MessageBroker.Messages.Dto.TransInfo;
using Newtonsoft.Json;

namespace MessageBroker.Messages.Base
{
    public class TransInfo : MessageBase<TransInfo>, ITransInfo
    {
        /// <summary>
        /// Creates History and a TransResult, so a new TransInfo already has a non-null history and
        /// a result with ErrorCode 0. All other parts stay null until they are assigned.
        /// </summary>
        public TransInfo()
        {
            HistoryOfOperation =new History();
            TransResult= new Dto.TransInfo.Result.TransResult();
        }

        [JsonConverter(typeof(ConcreteTypeConverter<InputContainerInfo>))]
        public IInputContainerInfo InputContainerInfo { get; set; }

        [JsonConverter(typeof(ConcreteTypeConverter<InputTransInfo>))]
        public IInputTransInfo InputTransInfo { get; set; }

        [JsonConverter(typeof(ConcreteTypeConverter<PackageDesc>))]
        public IPackageDesc PackageDesc { get; set; }

        [JsonConverter(typeof(ConcreteTypeConverter<Dto.TransInfo.TransRelative.TransRelativeInfo>))]
        public ITransRelativeInfo TransRelativeInfo { get; set; }

        public string StrategyName { get; set; }

        [JsonConverter(typeof(ConcreteTypeConverter<History>))]
        public IHistory HistoryOfOperation { get; set; }

        [JsonConverter(typeof(ConcreteTypeConverter<Dto.TransInfo.Result.TransResult>))]
        public ITransResult TransResult { get; set; }

    }
}
