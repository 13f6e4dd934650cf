/*
 * Wraps one WebService, logs in through it, and builds an organization record from its JSON
 * responses. Authorize tries each set of credentials in turn and stops at the first that yields a
 * token. GetInfoByInn needs that login first; it fetches the model list by INN and picks the
 * current item. Then it either loads the leader and address by OGRN or, for a 12-character INN,
 * builds the leader from the full name. The async methods run these synchronous steps on a new
 * task.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;
using DossierInterfaces;
using DossierLoader.Exceptions;

namespace DossierLoader
{

    /// <summary>
    /// Класс для сервиса КонтрагентПлюс
    /// </summary>
    public class OrgInfoService : IOrgInfoService, IDisposable
    {
        /// <summary>
        /// Owns the HTTP client and the login token; every request here goes through it, and
        /// Dispose releases it.
        /// </summary>
        private WebService _webService;

        /// <summary>
        /// Проверить была ли успешной авторизация
        /// </summary>
        public bool LoginSucces => _webService.LoginSucces();

        /// <summary>
        /// Конструктор клааса.
        /// </summary>
        /// <param name="url">Ссылка на сервис</param>
        public OrgInfoService(string url)
        {
            _webService = new WebService(url);
        }

        /// <summary>
        /// WebService uses the proxy only when proxyInfo is not Empty.
        /// </summary>
        public OrgInfoService(string urlApi, IProxyInfo proxyInfo)
        {
            _webService = new WebService(urlApi, proxyInfo);
        }

        /// <summary>
        /// Авторизоваться в сервисе КонтрагентПлюс.
        /// </summary>
        /// <param name="users">Коллекция пользователей для проверки</param>
        /// <returns></returns>
        public Task AuthorizeAsync(IEnumerable<IAuthByLoginParam> users)
        {
            // A LoginFailedException thrown by Authorize surfaces when the returned task is
            // awaited.
            return Task.Factory.StartNew(() => Authorize(users));
        }

        /// <summary>
        /// Получить подробную информацию из сервиса КонтрагентПлюс по переданному ИНН.
        /// </summary>
        /// <param name="inn">ИНН организации</param>
        /// <returns></returns>
        public Task<IOrgInfo> GetInfoByInnAsync(string inn)
        {
            return Task.Factory.StartNew(() => GetInfoByInn(inn));
        }

        #region  Interface IDisposable

        public void Dispose()
        {
            // Releases the underlying HttpClient; the service cannot send requests afterwards.
            _webService.Dispose();
        }

        #endregion

        #region Private Function

        /// <summary>
        /// Переберем коллекцию пользователей на авторизованность.
        /// </summary>
        /// <param name="users">Коллекция пользоватлеей</param>
        private void Authorize(IEnumerable<IAuthByLoginParam> users)
        {
            // Order matters: the first user that yields a non-empty token wins, and later users
            // are not tried.
            foreach (var user in users)
            {
                // For an AuthByLoginParam, the JSON body holds Login, Password and the Empty flag.
                var login = JsonConvert.SerializeObject(user, Formatting.Indented);
                try
                {
                    _webService.Autorize(login);
                }
                catch (Exception)
                {
                    // A failed attempt, such as one that throws a RequestException, moves on to
                    // the next user. If every attempt fails, or the collection is empty, the
                    // exception below is thrown.
                    continue;
                }
                // A response without a token leaves LoginSucces false, so the loop goes on.
                if (_webService.LoginSucces())
                    return;
            }
            throw new LoginFailedException("Не удалось авторизоваться в сервисе Досье по переданным учетным данным", -1);
        }

        /// <summary>
        /// Попытаемся получить информацию 
        /// </summary>
        /// <param name="inn">ИНН организации</param>
        /// <returns></returns>
        private IOrgInfo GetInfoByInn(string inn)
        {
            // A 401 on any later request clears the token, so this check then fails until
            // Authorize succeeds again.
            if (!_webService.LoginSucces())
                throw new LoginFailedException("Авторизация в сервисе Досье не пройдена", -1);
            
            var orgInfoJson = _webService.GetOrgInfoJson(inn);
            var orgInfoCollecton = (OrgInfoCollection)JsonConvert.DeserializeObject(orgInfoJson, typeof(OrgInfoCollection));
            // The item is chosen by statusGroup "0" alone; when none qualifies, this method
            // returns null.
            var orgInfo = (OrgInfo)orgInfoCollecton.GetOrgInfoByInn(inn);
            if (orgInfo == null) return null;
            // For a 12-character INN the leader is built locally; any other length makes two more
            // requests by OGRN.
            if (inn.Length != 12)
            {
                //загружаем информацию о руководителе
                var leaderJson = _webService.GetLeaderInfoJson(orgInfo.Ogrn);
                var leaderInfoCollecton = (LeaderInfoCollection)JsonConvert.DeserializeObject(leaderJson, typeof(LeaderInfoCollection));
                // For an empty leader list this gets a LeaderInfo whose properties are all null,
                // not null itself.
                orgInfo.Leader = leaderInfoCollecton.GetLeader();
                orgInfo.FullAddress = JsonConvert.DeserializeObject<FullAddress>(_webService.GetFullAddressJson(orgInfo.Ogrn));
            }
            else
            {
                // For example, "A B C" gives last name A, first name B and middle name C; with
                // only two parts the middle name stays null.
                var personalInfo = orgInfo.FullName.Split(' ');

                orgInfo.Leader = new LeaderInfo
                {
                    LastName = personalInfo[0],
                    FirstName = personalInfo[1],
                    MiddleName = personalInfo.Length == 3 ? personalInfo[2] : null,
                    Position = "Индивидуальный предприниматель"
                };
            }
            return orgInfo;
        }

        #endregion
    }
}
