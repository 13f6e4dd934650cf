/*
 * JSON model: a Data list of KND and form-version pairs, where FormVersion maps to the JSON key
 * "VersForm".
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace FCRenamer.Abstractions
{
    public class KndRenamerList
    {
        public List<KndRenamerItem> Data { get; set; }
    }

    public class KndRenamerItem
    {
        public string KND { get; set; }

        [JsonProperty("VersForm")]
        public string FormVersion { get; set; }
    }
}
