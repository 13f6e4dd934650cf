/*
 * Holds connection settings for one database. The builder fills one instance for the main database
 * and one for the secondary database. ToString renders the values through the shared TypeToString
 * helper.
 */
using Config.Interfaces.Parts;
using Helper.Static.Common;

namespace Config.Parts
{
    public class DbSettings : IDbSettings
    {
        public string UserId { get; set; }

        public string Password { get; set; }

        public string DataBaseName { get; set; }

        public string Role { get; set; }

        public string ClientLib { get; set; }

        public int ConnectionLifeTime { get; set; }

        public string Charset { get; set; }

        public bool IsNetwork { get; set; }

        public string NetworkAddress { get; set; }

        /// <summary>
        /// Stays 0 for a local database.
        /// </summary>
        public int ServerPort { get; set; }

        public bool IsLoggerEnabled { get; set; }

        public override string ToString() => this.TypeToString();
    }
}
