/*
 * Defines the JSON message that carries a validation job over the broker: the documents to check,
 * a DocCircInfo file name, visualization parameters, checker settings and the operation to run.
 * Each property is mapped to a fixed camel-case JSON name, so senders and receivers must use these
 * exact keys.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;
using MessageBroker.Messages.Base;
using MK.Interface.Models;
using OnlineMK.Models.Common.DocumentInfo;
using OnlineMK.Models.Common.DocumentInfo.CheckerSettings;
using MessageBroker.Mk.Messages.Enums;

namespace MessageBroker.Mk.Messages
{
    public class ValidateRequest : MessageBase<ValidateRequest>
    {
        [JsonPropertyName("docsToValidates")]
        public IEnumerable<Document> DocsToValidates { get; set; }

        [JsonPropertyName("docCircInfoFileName")]
        public string DocCircInfoFileName { get; set; }

        [JsonPropertyName("visualizationParams")]
        public IVisualizationParams VisualizationParams { get; set; }

        /// <summary>
        /// The converter writes and reads the enum by member name, such as "ExtractWithValidate",
        /// rather than by its number.
        /// </summary>
        [JsonPropertyName("operationType")]
        [JsonConverter(typeof(JsonStringEnumConverter))]
        public MkOperationType OperationType { get; set; }

        [JsonPropertyName("checkersSettings")]
        public CheckersSettings CheckersSettings { get; set; }
    }
}
