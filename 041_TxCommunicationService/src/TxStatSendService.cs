/*
 * Posts a prepared statistics payload as a form-urlencoded body to the configured send URI, and
 * keeps the first HttpClient that gets a response for later calls. SendStat reads the stream to a
 * string, then either reuses the cached client or builds candidates. If proxy settings hold any
 * value, the candidate goes through that proxy; otherwise a direct client is tried first, then one
 * using the platform default proxy. Each failed candidate is disposed, and the cached client lives
 * until Dispose.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using TxCommunicationService.Interfaces;
using Logger.Interfaces;
using System.IO;
using Settings.Interfaces;

namespace TxCommunicationService
{
    public class TxStatSendService : ITxStatSendService, IDisposable
    {
        private readonly ILogger<TxStatSendService> _logger;
        private readonly IAppSettings _appSettings;
        /// <summary>
        /// Null until a send succeeds; once set it is never replaced, and every later send goes
        /// straight through it.
        /// </summary>
        private HttpClient _actualHttpClient;

        public TxStatSendService(IAppSettings appSettings, ILogger<TxStatSendService> logger)
        {
            _appSettings = appSettings;
            _logger = logger;
        }

        public bool SendStat(Stream preparedStream)
        {
            // Disposing the reader also closes the caller's stream, so the stream cannot be reused
            // after this call.
            using (StreamReader streamReader = new StreamReader(preparedStream))
            {
                if (_actualHttpClient != null)
                {
                    return TrySendStat(_actualHttpClient, streamReader.ReadToEnd());
                }
                else
                {
                    string stringContent = streamReader.ReadToEnd();
                    HttpClient newHttpClient;

                    // A proxy from settings gets exactly one attempt; this branch never falls back
                    // to a direct connection.
                    if (ExistProxyInSettings())
                    {
                        newHttpClient = new HttpClient(GetActualWithProxySettings(new Uri(_appSettings.StatCommonSettings.ServiceSendUri))){ BaseAddress = new Uri(_appSettings.StatCommonSettings.ServiceSendUri), Timeout = TimeSpan.FromSeconds(100) };
                        bool res = TrySendStat(newHttpClient, stringContent);
                        if (res)
                        {
                            _actualHttpClient = newHttpClient;
                        }
                        else
                        {
                            DisposeHttpClient(newHttpClient);
                        }
                        return res;
                    }
                                        
                    // With no proxy settings, a direct connection with the proxy disabled is tried
                    // first, and the default system proxy is tried only if that fails.
                    newHttpClient = GetDefaultHttpClient();
                    bool resultAttempt = TrySendStat(newHttpClient, stringContent);
                    if (!resultAttempt)
                    {
                        DisposeHttpClient(newHttpClient);
                        HttpClient newHttpWithProxyAndSystemCredClient = GetDefaultHttpClient(true);
                        bool resultAttempt2 = TrySendStat(newHttpWithProxyAndSystemCredClient, stringContent);
                        if (resultAttempt2)
                        {
                            _actualHttpClient = newHttpWithProxyAndSystemCredClient;
                        }
                        else
                        {
                            DisposeHttpClient(newHttpWithProxyAndSystemCredClient);
                        }
                        return resultAttempt2;
                    }

                    _actualHttpClient = newHttpClient;
                    return true;
                }
                
            }
        }

        /// <summary>
        /// Disposes only the cached client; candidates that failed were already disposed inside
        /// SendStat.
        /// </summary>
        public void Dispose()
        {
            _actualHttpClient?.Dispose();
        }
        
        /// <summary>
        /// Blocks the caller for up to 100 seconds while waiting on the POST to BaseAddress itself,
        /// because the relative path is empty. It returns true whenever a response arrives,
        /// whatever its status, so a 500 still counts as success and gets the client cached. A
        /// timeout or an exception returns false.
        /// </summary>
        private bool TrySendStat(HttpClient clientToSend, string stringContent)
        {
            try
            {
                Task<HttpResponseMessage> result = clientToSend.PostAsync("", new StringContent(stringContent, Encoding.UTF8, "application/x-www-form-urlencoded"));
                if (result.Wait(TimeSpan.FromSeconds(100)))
                {
                    HttpResponseMessage response = result.Result;
                    _logger.LogInfo(string.Format("Результат отправки статистики! [{0}:{1}]", (int)response.StatusCode, response.StatusCode));    
                    return true;
                }
                return false;
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Ошибка при отправке статистики!");
                return false;
            }    
        }

        private HttpClient GetDefaultHttpClient(bool withProxy = false)
        {
            // UseProxy false bypasses every proxy; true with no Proxy set lets the handler use the
            // platform default proxy.
            HttpClientHandler clientHandler = new HttpClientHandler() { UseProxy = withProxy };
            return new HttpClient(clientHandler) { BaseAddress = new Uri(_appSettings.StatCommonSettings.ServiceSendUri), Timeout = TimeSpan.FromSeconds(100) };
        }

        private HttpClientHandler GetActualWithProxySettings(Uri uri)
        {
            _logger.LogInfo("Будет использован прокси [" + _appSettings.ProxySettings.Url + "/" + _appSettings.ProxySettings.Login + "/" + GetStarProxyPassword() + "]!");
            WebProxy proxy = new WebProxy();
            IWebProxy systemProxy = WebRequest.GetSystemWebProxy();

            // An empty Url falls back to what the system proxy resolves for the target uri, so a
            // login or password alone still yields a proxy.
            proxy.Address = !string.IsNullOrEmpty(_appSettings.ProxySettings.Url) ? new Uri(_appSettings.ProxySettings.Url) : systemProxy.GetProxy(uri);
            
            // A login or a password on its own is enough to send explicit credentials; otherwise
            // the system proxy's credentials are used.
            if (!string.IsNullOrEmpty(_appSettings.ProxySettings.Login) || !string.IsNullOrEmpty(_appSettings.ProxySettings.Password))
            {
                proxy.Credentials = new NetworkCredential(_appSettings.ProxySettings.Login, _appSettings.ProxySettings.Password); 
            }
            else
            {
                proxy.Credentials = systemProxy.Credentials;
            }

            return new HttpClientHandler() { UseProxy = true, Proxy = proxy };
        }

        /// <summary>
        /// True when any one of login, password or URL is non-empty; a null ProxySettings or all
        /// three empty means no proxy.
        /// </summary>
        private bool ExistProxyInSettings()
        {
            if (_appSettings.ProxySettings == null)
            {
                return false;
            }

            if (string.IsNullOrEmpty(_appSettings.ProxySettings.Login)
                && string.IsNullOrEmpty(_appSettings.ProxySettings.Password)
                && string.IsNullOrEmpty(_appSettings.ProxySettings.Url))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Masks all but the first character for the log line, so a seven-character password
        /// becomes its first character plus six asterisks, and a one-character password becomes a
        /// single asterisk.
        /// </summary>
        private string GetStarProxyPassword()
        {
            if (string.IsNullOrEmpty(_appSettings.ProxySettings.Password))
            {
                return string.Empty;
            }
            if (_appSettings.ProxySettings.Password.Length == 1)
            {
                return "*";
            }
            return _appSettings.ProxySettings.Password.Substring(0, 1) + new string('*', _appSettings.ProxySettings.Password.Length - 1);
        }

        /// <summary>
        /// Swallows any exception from Dispose so that cleaning up a failed candidate cannot
        /// replace the send result with an error.
        /// </summary>
        private void DisposeHttpClient(HttpClient clientToDispose)
        {
            try
            {
                clientToDispose?.Dispose();
            }
            catch {}
        }


    }
}
