/*
 * Input parameters of a transaction: crypto data, rebuilt as CryptoData through its converter,
 * plus a box name and a folder number.
 */
using CommonModule.Interfaces.Input;
using Helper.Static.Serialization.Converter;
using MessageBroker.Messages.Dto.PackageDesc.Input.Crypto;
using Newtonsoft.Json;

namespace MessageBroker.Messages.Dto.PackageDesc.Input
{
    public class InputTransInfo:IInputTransInfo
    {
        [JsonConverter(typeof(ConcreteTypeConverter<CryptoData>))]
        public ICryptoData CryptoInfo { get; set; }

        public string BoxName { get; set; }

        public int Folder { get; set; }
    }
}
