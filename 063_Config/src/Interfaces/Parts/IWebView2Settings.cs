/*
 * Holds the folders for WebView2, its user data and the Flutter web files, plus a logging switch.
 */
namespace Config.Interfaces.Parts
{
    public interface IWebView2Settings
    {
        string ExecutableFolder { get; }

        string UserFolder { get; }

        string FlutterWebFolder { get; }

        bool IsLoggingEnabled { get; }
    }
}
