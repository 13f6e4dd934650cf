using System;

namespace OnlineMkProxy.CommonInterfaces.BaseTypes.Exc
{
    /// <summary>
    /// У пользователя нет прав
    /// </summary>
    public class UserHasAccessDeniedException : Exception
    {
        /// <summary>
        /// Закрытая авторизация
        /// </summary>
        public UserHasAccessDeniedException() : base("Для переданного пользователя запрещена авторизации и не возможна при причине ответа ответа от сервера")
        {
        }
    }
}
