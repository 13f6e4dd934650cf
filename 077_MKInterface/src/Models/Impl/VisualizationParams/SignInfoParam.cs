/*
 * Holds signature certificate details as strings, each bound to a fixed fc_-prefixed JSON key for
 * System.Text.Json.
 */
using System.Text.Json.Serialization;

namespace MK.Interface.Models.Impl.VisualizationParams
{
    public class SignInfoParam
    {
        [JsonPropertyName("fc_cert_validity_for_print")]
        public string CertValidityForPrint { get; set; }

        /// <summary>
        /// The JSON key names the certificate serial, while the property is just SerialNumber.
        /// </summary>
        [JsonPropertyName("fc_sign_certificate_serial")]
        public string SerialNumber { get; set; }

        [JsonPropertyName("fc_sign_organization")]
        public string Organization { get; set; }

        [JsonPropertyName("fc_sign_owner_name")]
        public string OwnerName { get; set; }

        [JsonPropertyName("fc_sign_owner_position")]
        public string Position { get; set; }
    }
}
