/*
 * Crypto inputs for a transaction: actor data as key/value pairs and SOAP signing settings that
 * list XmlSigner entries (thumb, actor, id). It also carries the thumbs used for encryption and a
 * single thumb for decryption.
 */
using System.Collections.Generic;
using CommonModule.Interfaces.Input;
using CommonModule.Interfaces.Input.SignSoapData;
using Helper.Static.Serialization.Converter;
using Newtonsoft.Json;

namespace MessageBroker.Messages.Dto.PackageDesc.Input.Crypto
{
    public class CryptoData : ICryptoData
    {
        public Dictionary<string, string> DataAboutActor { get; set; }

        [JsonConverter(typeof(ConcreteTypeConverter<SignSoapData>))]
        public ISignSoapData DataForSignSoap { get; set; }

        /// <summary>
        /// Has no converter; when reading JSON, Json.NET fills this string sequence with a list.
        /// </summary>
        public IEnumerable<string> ThumbForEncr { get; set; }
        public string ThumbForDecr { get; set; }
    }

    public class XmlSigner : IXmlSigner
    {
        public string Thumb { get; set; }

        public string Actor { get; set; }

        public string Id { get; set; }
    }

    public class SignSoapData : ISignSoapData
    {
        [JsonConverter(typeof(ConcreteTypeConverter<List<XmlSigner>>))]
        public IEnumerable<IXmlSigner> XmlSigners { get; set; }
    }
}
