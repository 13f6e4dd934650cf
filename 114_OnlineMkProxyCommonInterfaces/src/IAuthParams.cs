using System;

namespace OnlineMkProxy.CommonInterfaces
{
    /// <summary>
    /// Параметры авторизации
    /// </summary>
    public interface IAuthParams
    {
        /// <summary>
        /// Логин для авторизации
        /// </summary>
        public String Login { get; set; }

        /// <summary>
        /// Пароль для авторизации
        /// </summary>
        public string Password { get; set; }
    }
}
