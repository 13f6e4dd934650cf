using System.Collections.Generic;
using System.Reflection;

namespace Router.Interfaces
{
    /// <summary>
    /// Информация об API методе
    /// </summary>
    public class RouteData
    {
        /// <summary>
        /// Объект API
        /// </summary>
        public object Context { get; private set; }
        /// <summary>
        /// Сообщение, передоваемое в метод
        /// </summary>
        public IRouteMessage Message { get; private set; }
        /// <summary>
        /// Сведения о методе API
        /// </summary>
        public MethodInfo Method { get; private set; }
        /// <summary>
        /// Параметры запроса
        /// </summary>
        public IDictionary<string, string> QueryParameters { get; private set; }

        /// <summary>
        /// Создаёт экземпляр
        /// </summary>
        public RouteData(
            object context,
            IRouteMessage message,
            MethodInfo method,
            IDictionary<string, string> queryParameters)
        {
            // Nothing is validated here, so null values pass through unchanged. The setters are
            // private, but the dictionary's contents can still be changed by anyone holding a
            // reference to it.
            Context = context;
            Message = message;
            Method = method;
            QueryParameters = queryParameters;
        }
    }
}
