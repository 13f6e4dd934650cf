using System;

namespace OnlineMkProxy.CommonInterfaces.BaseTypes.Exc
{
    /// <summary>
    /// Авторизация оказалась неудачной
    /// </summary>
    public class AuthFailedException : Exception
    {
        /// <summary>
        /// Авторизация оказалась неудачной
        /// </summary>
        public AuthFailedException(String message): base(message)
        {

        }
    }
}
