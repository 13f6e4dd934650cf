/*
 * Mutable implementation of the shared settings interface. Every member is a plain auto-property,
 * so values come only from whoever sets them, and flags that are never set read as false.
 */
using Microsoft.Web.WebView2.Core;


namespace Common.View.Impl
{
    public class CommonSettings: ICommonSettings
    {
        public bool NeedDevTools { get; set; }
        
        public bool NeedLoadingAnimation { get; set; }
        
        public bool SetVirtualHostNameToFolderMapping { get; set; }

        public (string HOSTNAME, string FOLDERPATH, CoreWebView2HostResourceAccessKind ACCESSKIND) VirtualHostNameToFolderMappingParams
        {
            get; set;
        }

        public bool EnableEndTask { get; set; }
        public bool CanResize { get; set; }
    }
}
