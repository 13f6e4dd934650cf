using OnlineMkProxy.CommonInterfaces;
using OnlineMkProxy.Db.Abstr.Entries;
using System.Collections.Generic;
using System.Linq;
using HashService.Abstraction;
using Helper.Static.Common.Serialization;

namespace OnlineMkProxy.Api
{
    /// <summary>
    /// Клас для хранения информации об аутентификации
    /// </summary>
    public class AuthLocalContentInfo
    {
        /// <summary>
        /// Сервис для работы с хешком
        /// </summary>
        private readonly IHashService _hashService;

        /// <summary>
        /// Хеш последнего сгенерированного списка
        /// </summary>
        private string _lastLoginHash;

        /// <summary>
        /// Хеш текущего списка логинов
        /// </summary>
        public string LocalLoginHash { get; private set; }

        /// <summary>
        /// Информация о текущих логинах в формате JSON
        /// </summary>
        public string LocalLoginListInJson { get; private set; }

        /// <summary>
        /// Текущие логины
        /// </summary>
        public List<string> LocalLogins { get; private set; }

        /// <summary>
        /// Последний используемый логин
        /// </summary>
        public string LastLogin { get; private set; }

        /// <summary>
        /// Состояние авторизации
        /// </summary>
        public OnlineMkAuthParams LocalAuthParams { get; set; }

        /// <summary>
        /// Необходимо сохранить авторизацию
        /// </summary>
        public bool NeedSaveAuthInfoToStat { get; private set; }

        /// <summary>
        /// Внутренний набор данных авторизаций
        /// </summary>
        public List<IAuthParams> AuthParamsInternal { get; private set; }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="hashService">Сервис для работы с хешом</param>
        public AuthLocalContentInfo(IHashService hashService)
        {
            _hashService = hashService;
        }

        /// <summary>
        /// Задать новый список логинов
        /// </summary>
        /// <param name="newAuthInfo">Новый набор логинов</param>
        public void SetNewLoginInfo(List<IAuthParams> newAuthInfo)
        {
            AuthParamsInternal = newAuthInfo;
            // Logins are sorted so that the same set given in any order gives the same hash and
            // JSON. Duplicates are kept. A null list throws here, after AuthParamsInternal has
            // already been replaced.
            LocalLogins = newAuthInfo.Select(q => q.Login).OrderBy(q => q).ToList();
            // The hash and the JSON are both built from the sorted list, so they always describe
            // the same logins in the same order.
            LocalLoginHash = _hashService.HashStringCollection(LocalLogins);
            LocalLoginListInJson = JsonSerializerHelper.JsonSerialize(LocalLogins, false);
            // While no previous hash is held, the new list is always marked for saving to
            // statistics and the method returns here.
            if (string.IsNullOrEmpty(_lastLoginHash))
            {
                NeedSaveAuthInfoToStat = true;
                _lastLoginHash = LocalLoginHash;
                return;
            }

            NeedSaveAuthInfoToStat = !_lastLoginHash.Equals(LocalLoginHash);
            _lastLoginHash = LocalLoginHash;
        }

        /// <summary>
        /// Задать последний логин
        /// </summary>
        /// <param name="login">Логин</param>
        public void SetLastLogInNameOfLogin(string login)
        {
            LastLogin = login;
        }
    }
}
