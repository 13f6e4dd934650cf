using System;

namespace OnlineMkProxy.CommonInterfaces.BaseTypes.Exc
{
    /// <summary>
    /// База данных не инициализированна
    /// </summary>
    public class DataBaseIsNotInitException : Exception
    {
        /// <summary>
        /// База данных не инициализированна
        /// </summary>
        public DataBaseIsNotInitException(): base("База данных не инициализирована либо при ее инициализации произошла ошибка. Обратитесь как администратору")
        {

        }
    }
}
