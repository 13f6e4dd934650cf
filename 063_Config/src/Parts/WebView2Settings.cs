/*
 * Holds folders and a logging flag for the embedded WebView2 browser. For network installs the
 * builder leaves the executable and user folders null.
 */
using Config.Interfaces.Parts;
using Helper.Static.Common;

namespace Config.Parts
{
    public class WebView2Settings : IWebView2Settings
    {
        public string ExecutableFolder { get; set; }

        public string UserFolder { get; set; }

        public string FlutterWebFolder { get; set; }

        public bool IsLoggingEnabled { get; set; }

        public override string ToString() => this.TypeToString();
    }
}
