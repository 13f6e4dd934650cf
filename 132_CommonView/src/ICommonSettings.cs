/*
 * Read-only view of WebView2 host options: dev tools, loading animation, resizing and end-task
 * switches, plus an optional mapping from a virtual host name to a local folder.
 */
namespace Common.View
{
    using Microsoft.Web.WebView2.Core;

    public interface ICommonSettings
    {
        bool NeedDevTools { get; }

        bool NeedLoadingAnimation { get; }

        bool SetVirtualHostNameToFolderMapping { get; }

        (
            string HOSTNAME,
            string FOLDERPATH,
            CoreWebView2HostResourceAccessKind ACCESSKIND
        ) VirtualHostNameToFolderMappingParams
        {
            get;
        }

        bool EnableEndTask { get; }

        bool CanResize { get; }
    }
}
