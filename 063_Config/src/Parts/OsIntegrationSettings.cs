/*
 * Holds the API and redirect service URLs read from configuration. It also exposes two fixed URL
 * fragments that cannot be set.
 */
using Config.Interfaces.Parts;
using Helper.Static.Common;

namespace Config.Parts
{
    public class OsIntegrationSettings : IOsIntegrationSettings
    {
        public string ApiServiceUrl { get; set; }

        public string RedirectServiceUrl { get; set; }

        public string BaseRedirectUrlStart => "%2fdocument%2f";

        public string ApiPartPingAddress => "swagger";

        public override string ToString() => this.TypeToString();
    }
}
