/*
 * Names the initiating product and its version.
 */
using Config.Interfaces.Parts;
using Helper.Static.Common;

namespace Config.Parts
{
    public class ProductInfo : IProductInfo
    {
        public string InitiatorName { get; set; }

        public string InitiatorVersion { get; set; }

        /// <summary>
        /// Joins both values, so App and 1.2 give App v.1.2; a null part becomes empty.
        /// </summary>
        public string CommonDesc => InitiatorName + " v." + InitiatorVersion;

        public override string ToString() => this.TypeToString();
    }
}
