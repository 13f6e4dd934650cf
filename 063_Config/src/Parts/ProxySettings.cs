/*
 * Holds the proxy login, password and URL; absent keys become empty strings.
 */
using Config.Interfaces.Parts;
using Helper.Static.Common;

namespace Config.Parts
{
    public class ProxySettings : IProxySettings
    {
        public string Login { get; set; }

        public string Password { get; set; }

        public string Url { get; set; }

        public override string ToString() => this.TypeToString();
    }
}
