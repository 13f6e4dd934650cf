using System;

namespace OnlineMkProxy.CommonInterfaces.BaseTypes.Exc
{
    /// <summary>
    /// Интернет не доступен
    /// </summary>
    public class InternetNotExistException : Exception
    {
        /// <summary>
        /// Интернет не доступен
        /// </summary>
        public InternetNotExistException(string message): base(message)
        {

        }

        /// <summary>
        /// Интернет не доступен
        /// </summary>
        public InternetNotExistException(
            string message,
            Exception ex   
            ) : base(message, ex)
        {

        }

        /// <summary>
        /// Не удалось подключиться к интернету
        /// </summary>
        public InternetNotExistException(Exception ex) : base("Не удалось подключиться к сервису проверки либо доступ у нему запрещен!", ex)
        {
        }
    }
}
