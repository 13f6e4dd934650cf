/*
 * Invokes a resolved handler method by reflection on its controller instance. GetParameters builds
 * the argument array: parameters typed as IRouteMessage receive the request message, and the rest
 * come from query values converted by ConvertParameter. Methods detected as async or
 * Task-returning have their returned task cast directly. Synchronous ones run on the thread pool,
 * so callers always get a Task<IHandlerResult>.
 */
using Router.Base.Exceptions;
using Router.Interfaces;
using Router.Interfaces.Results;
using Router.Shared.Support;
using System.Reflection;
using System.Threading.Tasks;

namespace Router.Base
{
    public class HandlerActivator : IHandlerActivator
    {
        public Task<IHandlerResult> InvokeAsync(RouteData routeData)
        {
            var parameters = GetParameters(routeData);

            // The returned object is cast straight to Task<IHandlerResult>, so the handler must
            // return exactly that task type.
            if (HandlerHelper.IsAsyncMethod(routeData.Method) || HandlerHelper.IsReturnTypeTask(routeData.Method))
            {
                return (Task<IHandlerResult>)routeData.Method.Invoke(routeData.Context, parameters);
            }

            // Argument errors from GetParameters throw before any task exists, while a synchronous
            // handler's own exception faults the task wrapped in TargetInvocationException.
            return Task.Run(() => (IHandlerResult)routeData.Method.Invoke(routeData.Context, parameters));
        }

        private object[] GetParameters(RouteData routeData)
        {
            var handlerParameters = routeData.Method.GetParameters();
            var parameters = new object[handlerParameters.Length];

            // Slots are filled by ParameterInfo.Position, so the array lines up with the method
            // signature whatever the iteration order.
            foreach (var parameterInfo in handlerParameters)
            {
                if (parameterInfo.ParameterType.IsAssignableTo(typeof(IRouteMessage)))
                {
                    parameters[parameterInfo.Position] = routeData.Message;
                }
                else
                {
                    parameters[parameterInfo.Position] = ConvertParameter(routeData, parameterInfo);
                }
            }

            return parameters;
        }

        private object? ConvertParameter(RouteData routeData, ParameterInfo parameterInfo)
        {
            // RouterBase lowercases query keys, so lowercasing the name makes matching
            // case-insensitive; for example, parameter userId matches ?USERID=5.
            var parameterName = parameterInfo.Name!.ToLower();
            var hasDefaultValue = parameterInfo.HasDefaultValue;

            if (!routeData.QueryParameters.ContainsKey(parameterName))
            {
                // A missing value falls back to the declared default; only a parameter without a
                // default is an error.
                if (!hasDefaultValue)
                {
                    throw new HandlerActivationException($"Параметр {parameterInfo.Name} не передан и значение по умолчанию не установлено");
                }

                return parameterInfo.DefaultValue;
            }

            var value = routeData.QueryParameters[parameterName];
            // Nullable parameters such as int? have the type name Nullable`1, so they find no
            // converter and fail below.
            var converter = GetTypeConverter(parameterInfo.ParameterType);

            if (converter == null)
            {
                throw new RouteHandlerInvalidParameterType($"Ошибка вызова обработчика. Неизвестный тип '{parameterInfo.ParameterType.Name}'");
            }

            // The value was URL-decoded when the query was parsed, so it is converted as it stands.
            return converter.Invoke(null, new[] { value });
        }

        /// <summary>
        /// Tries Convert.To&lt;TypeName&gt;(string) first, then Parse(string) on the type itself;
        /// for example, int (Name Int32) gets Convert.ToInt32, while Guid falls through to
        /// Guid.Parse.
        /// </summary>
        private MethodInfo? GetTypeConverter(System.Type type)
        {
            return typeof(System.Convert).GetMethod("To" + type.Name, new[] { typeof(string) })
                   ?? type.GetMethod("Parse", new[] { typeof(string) });
        }
    }
}
