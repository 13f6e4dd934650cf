/*
 * Posts a prepared statistics payload as UTF-8 form-urlencoded content to the configured
 * ServiceSendUri, and remembers the first HttpClient that gets any response. SendStat chooses the
 * route: the cached client if one exists, otherwise a client built from the configured proxy
 * settings, or, when none are configured, a direct client followed by one using the default proxy.
 * Clients that fail are disposed. The client that works is kept in _actualHttpClient and reused by
 * later calls until Dispose releases it.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

using Config.Interfaces;

using Microsoft.Extensions.Logging;

using TxCommunicationService.Interfaces;

namespace TxCommunicationService
{
    public class TxStatSendService : ITxStatSendService, IDisposable
    {
        private readonly ILogger<TxStatSendService> _logger;

        private readonly IWebAppConfig              _appSettings;

        public TxStatSendService(IWebAppConfig appSettings, ILogger<TxStatSendService> logger)
        {
            _appSettings = appSettings;
            _logger      = logger;
        }

        public bool SendStat(Stream preparedStream)
        {
            // Disposing the reader also closes preparedStream, so callers cannot read that stream
            // after this call.
            using var streamReader = new StreamReader(preparedStream);
            // Once a client is cached, every later call goes straight to it, and a failure here
            // returns false but keeps the same client.
            if (_actualHttpClient is not null)
            {
                return this.TrySendStat(_actualHttpClient, streamReader.ReadToEnd());
            }

            string stringContent = streamReader.ReadToEnd();

            // A configured proxy takes priority and gets a single attempt, with no direct
            // fallback.
            if (ExistProxyInSettings())
            {
                HttpClient httpClient = new(GetActualWithProxySettings(new Uri(_appSettings.StatCommonSettings.ServiceSendUri)))
                {
                    BaseAddress = new Uri(_appSettings.StatCommonSettings.ServiceSendUri),
                    Timeout     = TimeSpan.FromSeconds(100)
                };
                bool statSuccess = this.TrySendStat(httpClient, stringContent);

                if (statSuccess)
                {
                    _actualHttpClient = httpClient;
                }
                else
                {
                    this.DisposeHttpClient(httpClient);
                }

                return statSuccess;
            }

            // Without a configured proxy, the direct client (UseProxy off) is tried first; if its
            // post throws or times out, a second client with the handler's default proxy posts the
            // same content.
            HttpClient notProxyClient = this.GetDefaultHttpClient();
            if (!this.TrySendStat(notProxyClient, stringContent))
            {
                this.DisposeHttpClient(notProxyClient);
                HttpClient proxyClient = this.GetDefaultHttpClient(true);
                bool statWithProxySuccess = this.TrySendStat(proxyClient, stringContent);

                if (statWithProxySuccess)
                {
                    _actualHttpClient = proxyClient;
                }
                else
                {
                    this.DisposeHttpClient(proxyClient);
                }

                return statWithProxySuccess;
            }

            // A direct success skips the proxy attempt and caches the direct client.
            _actualHttpClient = notProxyClient;
            return true;
        }

        public void Dispose()
        {
            // Only the cached client is released here, because clients that failed were already
            // disposed inside SendStat.
            _actualHttpClient?.Dispose();
        }

        /// <summary>
        /// Success means any HTTP response arrived within 100 seconds, whatever its status code. A
        /// timeout or any exception, including the AggregateException thrown by Wait, gives false.
        /// </summary>
        private bool TrySendStat(HttpClient clientToSend, string stringContent)
        {
            try
            {
                Task<HttpResponseMessage> task = clientToSend.PostAsync("", new StringContent(stringContent, Encoding.UTF8, "application/x-www-form-urlencoded"));
                // Blocks the caller synchronously; on timeout the pending post is left running and
                // false is returned.
                if (!task.Wait(TimeSpan.FromSeconds(100)))
                {
                    return false;
                }

                HttpResponseMessage item = task.Result;
                _logger.LogInformation($"Результат отправки статистики! [{item.StatusCode:D}:{item.StatusCode}]");
                return true;
            }
            catch (Exception exception)
            {
                _logger.LogError(exception, "Ошибка при отправке статистики!");
                return false;
            }
        }

        /// <summary>
        /// With withProxy true, the handler keeps its default proxy rather than anything from
        /// ProxySettings.
        /// </summary>
        private HttpClient GetDefaultHttpClient(bool withProxy = false)
        {
            HttpClientHandler messageHandler = new()
            {
                UseProxy = withProxy
            };
            return new HttpClient(messageHandler)
            {
                BaseAddress = new Uri(_appSettings.StatCommonSettings.ServiceSendUri),
                Timeout     = TimeSpan.FromSeconds(100)
            };
        }

        /// <summary>
        /// The proxy address is ProxySettings.Url when set, else the system proxy chosen for the
        /// target uri. Credentials come from Login and Password if either is set, else from the
        /// system proxy.
        /// </summary>
        private HttpClientHandler GetActualWithProxySettings(Uri uri)
        {
            // The password is masked through GetStarProxyPassword before logging.
            this._logger.LogInformation("Будет использован прокси [" + this._appSettings.ProxySettings.Url + "/" + this._appSettings.ProxySettings.Login + "/" + this.GetStarProxyPassword() + "]!");

            System.Net.WebProxy virtualWebProxy     = new System.Net.WebProxy();
            System.Net.IWebProxy systemWebProxyTmp = System.Net.WebRequest.GetSystemWebProxy();
            virtualWebProxy.Address =
                !string.IsNullOrEmpty(_appSettings.ProxySettings.Url)
                    ? new Uri(_appSettings.ProxySettings.Url)
                    : systemWebProxyTmp.GetProxy(uri);

            if (!string.IsNullOrEmpty(this._appSettings.ProxySettings.Login) || !string.IsNullOrEmpty(this._appSettings.ProxySettings.Password))
            {
                virtualWebProxy.Credentials = new System.Net.NetworkCredential(this._appSettings.ProxySettings.Login, this._appSettings.ProxySettings.Password);
            }
            else
            {
                virtualWebProxy.Credentials = systemWebProxyTmp.Credentials;
            }

            return new HttpClientHandler
            {
                UseProxy = true,
                Proxy    = virtualWebProxy
            };
        }

        /// <summary>
        /// True when ProxySettings exists and at least one of Login, Password or Url is non-empty;
        /// all three empty counts as no proxy.
        /// </summary>
        private bool ExistProxyInSettings()
        {
            return this._appSettings.ProxySettings is not null
                   && !(string.IsNullOrEmpty(this._appSettings.ProxySettings.Login)
                        && string.IsNullOrEmpty(this._appSettings.ProxySettings.Password)
                        && string.IsNullOrEmpty(this._appSettings.ProxySettings.Url));
        }

        /// <summary>
        /// Keeps the first character and stars the rest, e.g. "secret" (6 characters) becomes "s"
        /// plus 5 stars, "s*****". A null or empty password gives an empty string, and a
        /// one-character one is returned as is.
        /// </summary>
        private string GetStarProxyPassword()
        {
            if (string.IsNullOrEmpty(this._appSettings.ProxySettings.Password))
            {
                return string.Empty;
            }

            if (this._appSettings.ProxySettings.Password.Length == 1)
            {
                return this._appSettings.ProxySettings.Password;
            }

            return this._appSettings.ProxySettings.Password.Substring(0, 1) + new string('*', this._appSettings.ProxySettings.Password.Length - 1);
        }

        private void DisposeHttpClient(HttpClient clientToDispose)
        {
            // Exceptions from Dispose are swallowed so cleanup never interrupts the fallback
            // sequence in SendStat.
            try
            {
                clientToDispose?.Dispose();
            }
            catch { }
        }

        /// <summary>
        /// Set only after a successful send; null means SendStat still has to find a working route.
        /// </summary>
        private HttpClient _actualHttpClient;
    }
}
