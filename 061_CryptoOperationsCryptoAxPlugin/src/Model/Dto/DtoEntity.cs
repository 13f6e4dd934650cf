using CommonModule.Interfaces.Input.SignSoapData;
using Helper.Static.Serialization;
using Helper.Static.Serialization.Converter;
using Newtonsoft.Json;
using Settings.Interfaces.Sub;
using System.Collections.Generic;

namespace CryptoOperations.CryptoAxPlugin.Model.Dto
{
    /// <summary>
    /// Описание объекта ошибки
    /// </summary>
    public class ErrorDesc
    {
        /// <summary>
        /// Описание ошибки
        /// </summary>
        [JsonProperty("error")]
        public string Error { get; set; }

        /// <summary>
        /// Номер ошибки
        /// </summary>
        [JsonProperty("number")]
        public long Number { get; set; }
    }

    /// <summary>
    /// Минимальный объект входных данных
    /// </summary>
    public class MinimalInputUniversalObjectDto
    {
        /// <summary>
        /// Имя метода
        /// </summary>
        [JsonProperty("methodName")]
        public string MethodName { get; set; }

        /// <summary>
        /// Флаг валидации цепочки или нет
        /// </summary>
        [JsonProperty("checkChainFlag")]
        public bool CheckChain { get; set; }

        /// <summary>
        /// Флаг вылидации у ЦС не запрещен сертификат или нет
        /// </summary>
        [JsonProperty("checkCRLFlag")]
        public bool CheckCrl { get; set; }

        /// <summary>
        /// Имя cтора из которого доставать нужно
        /// </summary>
        [JsonProperty("storeName")]
        public string StoreName { get; set; } = "My";
    }

    /// <summary>
    /// Информация о необходимости проверки сообщения без агента
    /// </summary>
    public class MrCheckSignInfo : MinimalInputUniversalObjectDto
    {
        /// <summary>
        /// The check flags are copied from settings now, so a later change to the settings does not
        /// affect this request. StoreName keeps its default.
        /// </summary>
        public MrCheckSignInfo(ICryptoSettings cryptoSettings)
        {
            CheckChain = cryptoSettings.CheckChain;
            CheckCrl = cryptoSettings.CheckCrl;
            // The method name selects the operation inside the native library and must match it
            // exactly.
            MethodName = "MrCheckSign";
        }

        /// <summary>
        /// Контент
        /// </summary>
        [JsonProperty("content")]
        public string Content { get; set; }

        /// <summary>
        /// Контент подписи
        /// </summary>
        [JsonProperty("sgn_content")]
        public string SgnContent { get; set; }
    }

    /// <summary>
    /// Результат работы sign
    /// </summary>
    public class SignResult
    {
        /// <summary>
        /// Содержимое подписи
        /// </summary>
        [JsonProperty("sign_content")]
        public string SignContent { get; set; }
    }

    /// <summary>
    /// Объекта для Soap запроса
    /// </summary>
    public class SignSoapInputDto : MinimalInputUniversalObjectDto
    {
        public SignSoapInputDto(IEnumerable<IXmlSigner> xmlSigners, ICryptoSettings cryptoSettings)
        {
            MethodName = "SignSoap";
            // The signers are serialized here into a JSON string, so the request carries them as a
            // string field nested inside the outer JSON. Changing the signer list after
            // construction does not change the request.
            XmlSigners = JsonSerializationHelper.JsonSerialize(new XmlSignerInfo
            {
                XmlSigners = xmlSigners
            }, true);
            CheckChain = cryptoSettings.CheckChain;
            CheckCrl = cryptoSettings.CheckCrl;
        }

        /// <summary>
        /// Контент в base64
        /// </summary>
        [JsonProperty("contentB64")]
        public string ContentB64 { get; set; }

        /// <summary>
        /// Подписанты soap
        /// </summary>
        [JsonProperty("xml_signers")]
        public string XmlSigners { get; set; }
    }

    /// <summary>
    /// Подписант xml для soap протокола
    /// </summary>
    public class XmlSigner : IXmlSigner
    {
        /// <inheritdoc />
        [JsonProperty("thumb")]
        public string Thumb { get; set; }

        /// <inheritdoc />
        [JsonProperty("actor")]
        public string Actor { get; set; }

        /// <inheritdoc />
        [JsonProperty("id")]
        public string Id { get; set; }
    }

    /// <summary>
    /// Информация по подписантам
    /// </summary>
    public class XmlSignerInfo
    {
        public XmlSignerInfo()
        {
            // XmlSigners is never null right after construction, even if no signers are assigned.
            XmlSigners = new List<XmlSigner>();
        }

        /// <summary>
        /// Список подписантов
        /// </summary>
        [JsonProperty("xml_signers", TypeNameHandling = TypeNameHandling.Auto)]
        [JsonConverter(typeof(ConcreteTypeConverter<List<XmlSigner>>))]
        public IEnumerable<IXmlSigner> XmlSigners { get; set; }
    }

    /// <summary>
    /// Описание объекта запроса для проверки подписи soap
    /// </summary>
    public class VerifySignSoap : MinimalInputUniversalObjectDto
    {
        public VerifySignSoap(ICryptoSettings cryptoSettings)
        {
            // The method name selects the SOAP signature check in the native library. The content
            // is expected in ContentB64.
            MethodName = "VerifySignatureSOAP";
            CheckChain = cryptoSettings.CheckChain;
            CheckCrl = cryptoSettings.CheckCrl;
        }

        /// <summary>
        /// Контент в base64
        /// </summary>
        [JsonProperty("contentB64")]
        public string ContentB64 { get; set; }
    }
}
