/*
 * Proxy address, credentials and use flag, which WebService reads when it builds its HttpClient.
 * It skips the proxy when Empty is true, and otherwise uses GetWebProxy with Use as UseProxy.
 */
using System;
using System.Net;
using DossierInterfaces;

namespace DossierLoader
{
    public class ProxyInfo : IProxyInfo
    {
        private WebProxy _webProxy;

        #region Interface IProxyInfo

        public IAuthByLoginParam LoginParam { get; }

        public string Url { get; }

        /// <summary>
        /// True when the login or password is missing or Url is null or empty.
        /// </summary>
        public bool Empty => LoginParam.Empty || string.IsNullOrEmpty(Url);

        public bool Use { get; }

        #endregion


        public ProxyInfo(IAuthByLoginParam loginParam, string url, bool use)
        {
            LoginParam = loginParam;
            Url = url;
            Use = use;
        }

        /// <summary>
        /// Builds the WebProxy once and returns the same instance afterwards; Url must be an
        /// absolute URI, or the Uri constructor throws.
        /// </summary>
        public WebProxy GetWebProxy()
        {
            return _webProxy ?? (_webProxy = new WebProxy
            {
                Address = new Uri(Url),
                BypassProxyOnLocal = false,
                UseDefaultCredentials = false,
                Credentials = new NetworkCredential(LoginParam.Login, LoginParam.Password)
            });   
        }
    }
}
