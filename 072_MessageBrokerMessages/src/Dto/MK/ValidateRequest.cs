/*
 * Broker message asking for documents to be checked, carrying the operation type, credentials,
 * documents and checker settings together as JSON.
 */
using System.Collections.Generic;
using CommonModule.Interfaces.MK;
using CommonModule.Interfaces.MK.Support;
using Helper.Static.Serialization.Converter;
using MessageBroker.Messages.Base;
using Newtonsoft.Json;
using OnlineMK.Models.Common.DocumentInfo.CheckerSettings;
using OnlineMK.Models.Common.Enum;
using OnlineMkProxy.Interfaces.SupModel.Impl;
using OnlineMkProxy.Interfaces.SupModel.Interfaces;

namespace MessageBroker.Messages.Dto.MK
{
    /// <summary>
    /// Запрос на проверку документов в МК-Онлайн. AuthParams is read back as List&lt;MkAuthParams&gt;
    /// and DocsToValidates as List&lt;DocToValidate&gt;.
    /// </summary>
    public class ValidateRequest : MessageBase<ValidateRequest>, IValidateRequest
    {
        public FcOperationType OperationType { get; set; }

        /// <summary>
        /// Newtonsoft cannot create an interface, so the converter names List&lt;MkAuthParams&gt;
        /// as the concrete type to read into.
        /// </summary>
        [JsonConverter(typeof(ConcreteTypeConverter<List<MkAuthParams>>))]
        public IEnumerable<IAuthParams> AuthParams { get; set; }

        /// <summary>
        /// Likewise, documents are read into a List&lt;DocToValidate&gt;.
        /// </summary>
        [JsonConverter(typeof(ConcreteTypeConverter<List<DocToValidate>>))]
        public IEnumerable<IDocToValidate> DocsToValidates { get; set; }

        public CheckersSettings CheckersSettings { get; set; }
    }
}
