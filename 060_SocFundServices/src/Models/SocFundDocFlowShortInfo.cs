/*
 * Declares the short-info model for social-fund document flows, adding an "rns" JSON field.
 */
using System.Text.Json.Serialization;
using Services.Shared.Models;

namespace SocFund.Services.Models
{
    public class SocFundDocFlowShortInfo : DocFlowShortInfo
    {
        /// <summary>
        /// РНС
        /// </summary>
        [JsonPropertyName("rns")]
        public string Rns { get; set; }
    }
}
