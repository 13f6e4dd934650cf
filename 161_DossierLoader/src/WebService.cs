using Newtonsoft.Json;
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using DossierLoader.Exceptions;
using DossierInterfaces;

namespace DossierLoader
{
    /// <summary>
    /// Клаcc для работы с веб-сервисом
    /// </summary>
    class WebService: IDisposable
    {
        /// <summary>
        /// Null until the first sign-in reply. ProcessResult empties it on a 401, after which
        /// LoginSucces returns false.
        /// </summary>
        private AuthByLoginResult _loginResult;
        /// <summary>
        /// The leading slash resolves against the host root of BaseAddress, dropping any path in
        /// it.
        /// </summary>
        private readonly string LoginCommand = "/api/internal_auth/by_nodossierlogin";

        #region Fields

        readonly HttpClient _httpClient;
        readonly IProxyInfo _proxyInfo;
        readonly string _url;

        #endregion


        public WebService(string url)
        {
            _url = url;
            _httpClient = new HttpClient { BaseAddress = new Uri(_url) };
        }

        public WebService(string urlApi, IProxyInfo proxyInfo)
        {
            _url = urlApi;
            _proxyInfo = proxyInfo;

            // With Empty proxy info no handler is set, even when Use is true. Otherwise Use
            // decides whether the proxy applies. The client owns the handler and disposes it.
            _httpClient = proxyInfo.Empty
                ? new HttpClient { BaseAddress = new Uri(_url) }
                : new HttpClient(new HttpClientHandler { Proxy = _proxyInfo.GetWebProxy(), UseProxy = _proxyInfo.Use }, true) { BaseAddress = new Uri(_url) };
        }

        #region Private Function

        public bool LoginSucces()
        {
            return _loginResult != null && !_loginResult.Empty();
        }

        /// <summary>
        /// Авторизоваться в сервисе.
        /// В параметрах авторизации нужно передать его логин и пароль.
        /// После этого, если введенные значения корректны, то контролер их сохранит в сессии.
        /// </summary>
        /// <param name="jsonAuth">Json-строка содержащая в себе логин и пароль в сервисе Досье</param>
        public void Autorize(string jsonAuth)
        {
            // On a non-OK reply ProcessResult throws and the previous result stays. Otherwise it
            // is replaced, and a reply without AuthToken leaves the client signed out.
            var responseContent = PostRequestResponse(jsonAuth, LoginCommand);
            _loginResult = JsonConvert.DeserializeObject<AuthByLoginResult>(responseContent);
        }

        /// <summary>
        /// Отправить post запрос к веб-сервису
        /// </summary>
        /// <param name="jsonLogin">Данные для авторизации в формате Json</param>
        /// <param name="requestUri"> Пост запрос в формате строки</param>
        /// <returns></returns>
        private string PostRequestResponse(string jsonLogin, string requestUri)
        {
            var content = new StringContent(jsonLogin, Encoding.UTF8, "application/json");

            var resultContent = _httpClient.PostAsync(requestUri, content);
            // .Result blocks the calling thread, and transport errors come out wrapped in
            // AggregateException.
            return ProcessResult(resultContent.Result);
        }

        /// <summary>
        /// Отправить запрос к веб-сервису для получения организации.
        /// </summary>
        /// <param name="inn">ИНН организации</param>
        /// <returns></returns>
        public string GetOrgInfoJson(string inn)
        {
            var requestString = OrgInfoRequestStringFactory.GetModelListRequest(_url, inn);
            return GetRequestResponse(requestString);
        }

        /// <summary>
        /// Отправить запрос к веб-сервису для получения информаиции о руководителе организации.
        /// </summary>
        /// <param name="ogrn">ОГРН для поиска</param>
        /// <returns></returns>
        public string GetLeaderInfoJson(string ogrn)
        {
            var requestString = OrgInfoRequestStringFactory.GetOrgLeaderRequest(_url, ogrn);
            return GetRequestResponse(requestString);

        }

        public string GetFullAddressJson(string ogrn)
        {
            var requestString = OrgInfoRequestStringFactory.GetOrgAdressRequest(_url, ogrn);
            return GetRequestResponse(requestString);

        }

        /// <summary>
        /// Получить ответ от запроса в веб-сервис,
        /// который вернул полученые данные в формате Json
        /// </summary>
        /// <param name="request">Строка запроса к веб-сервису</param>
        /// <returns></returns>
        private string GetRequestResponse(string request)
        {
            var authenticationHeaderValue = new AuthenticationHeaderValue("Token", _loginResult.AuthToken ?? "");
            // Set on the shared client's defaults, so it applies to every later request made
            // through this client.
            _httpClient.DefaultRequestHeaders.Authorization = authenticationHeaderValue;

            var resultContent = _httpClient.GetAsync(request);
            return ProcessResult(resultContent.Result);
        }

        /// <summary>
        /// Обработать результат запроса веб-сервиса
        /// </summary>
        /// <param name="resultRequest">результат запроса</param>
        /// <returns></returns>
        private string ProcessResult(HttpResponseMessage resultRequest)
        {
            var statusCode = resultRequest.StatusCode;
            // Any status other than 200 counts as a failure, including other 2xx codes.
            if (statusCode != HttpStatusCode.OK)
            {
                var jsonResult = resultRequest.Content.ReadAsStringAsync().Result;
                var result = $"Не удалось выполнить запрос {resultRequest.RequestMessage}. Код: {(int)statusCode}. Ошибка: {resultRequest.ReasonPhrase}. System: {jsonResult}";

                // Only a 401 after a sign-in reply clears the token and forces a new sign-in. A
                // 401 before any reply falls through to RequestException.
                if (statusCode == HttpStatusCode.Unauthorized && _loginResult != null)
                {
                    _loginResult.Clean();
                    throw new LoginFailedException(jsonResult, (int)HttpStatusCode.Unauthorized);
                }

                throw new RequestException(result, (int)statusCode, jsonResult);   
            }
            
            return resultRequest.Content.ReadAsStringAsync().Result;
            
        }

        #endregion

        #region Interface IDisposable

        public void Dispose()
        {
            _httpClient.Dispose();
        }



        #endregion
    }
}
