/*
 * Maps route paths to controller handler methods and dispatches messages to them. Build must run
 * before dispatching. It scans controller types, collects public methods marked with
 * TxRouteAttribute and not WebViewIgnoreRoute (or falls back to a method named Handle), checks
 * their return types, and fills the path table, rejecting duplicates. DispatchAsync parses the
 * message route as a URI and looks up its normalised path. It then creates the controller inside a
 * fresh DI scope and hands it to the activator, turning every failure into an InternalServerError
 * result rather than an exception.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Web;
using Helper.Static.Common;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Router.Base.Exceptions;
using Router.Base.Models;
using Router.Interfaces;
using Router.Interfaces.Results;
using Router.Shared;
using Router.Shared.Assembly;
using Router.Shared.Attributes;
using Router.Shared.Results;
using Router.Shared.Support;

namespace Router.Base
{
    public class RouterBase : IRouter
    {
        private readonly ILogger<RouterBase> _logger;
        private readonly IServiceProvider _serviceProvider;
        private readonly IHandlerActivator _activator;
        private readonly IHandlerResultFactory _handlerFactory;

        /// <summary>
        /// Keyed by the lowercased path with outer slashes trimmed; Build fills it and dispatch
        /// only reads it.
        /// </summary>
        private readonly ConcurrentDictionary<string, RouterInfo> _routes = new();

        public RouterBase(ILogger<RouterBase> logger, IServiceProvider serviceProvider,
            IHandlerActivator activator, IHandlerResultFactory handlerFactory)
        {
            _logger = logger;
            _serviceProvider = serviceProvider;
            _activator = activator;
            _handlerFactory = handlerFactory;
        }

        public void Build()
        {
            var controllerTypes = AssemblyFinder.FindControllerTypes();

            foreach (var controllerType in controllerTypes)
            {
                var methods = controllerType.GetMethods()
                    .Where(x => !x.IsAbstract && x.IsPublic &&
                                x.IsDefined(typeof(TxRouteAttribute)) &&
                                !x.IsDefined(typeof(WebViewIgnoreRoute)))
                    .ToArray();

                // A controller with no eligible attributed methods still routes through its public
                // Handle method, whose path comes from the class attribute plus any attribute on
                // Handle.
                if (!methods.Any())
                {
                    if (!IsHandleExists(controllerType))
                    {
                        continue;
                    }
                    methods = new[] { controllerType.GetMethod("Handle")! };
                }

                // Checked for the whole controller before any of its routes is added, so a
                // mismatch registers none of that controller's methods.
                ThrowIfReturnTypeMismatch(methods);

                foreach (var method in methods)
                {
                    var path = GetMethodPath(controllerType, method);

                    // Duplicates are compared after normalisation, so templates 'Users/' and
                    // 'users' collide.
                    if (_routes.ContainsKey(path))
                    {
                        throw new RouteDuplicationException($"Определенный путь рута '{path}' в [Type={controllerType.Name}, Method={method.Name}] " +
                            $"уже определен в [Type={_routes[path].Type.Name}, Method={_routes[path].Method}]");
                    }

                    _routes[path] = new RouterInfo(controllerType, method);
                }
            }
        }

        public async Task<IHandlerResult> DispatchAsync(IRouteMessage message)
        {
            try
            {
                // Route lookup failures, URI parsing errors and handler exceptions all end up in
                // the catch below.
                var result = await HandleAsync(message);
                return _handlerFactory.GetResult(message, result);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "При обработке рута произошла ошибка: " + ex.Message);
                // The result carries the request id and only the outermost message, such as the
                // RouteHandlerException text rather than the handler's own error.
                return new RouterResult(HandlerExecuteStatus.InternalServerError, message.RequestId, ex.Message);
            }
        }

        private async Task<IHandlerResult> HandleAsync(IRouteMessage message)
        {
            // new Uri needs an absolute URI, so a relative route throws UriFormatException, which
            // DispatchAsync turns into an error result.
            PathInfo route = GetRoutePathInfo(new Uri(message.Route));

            if (!_routes.ContainsKey(route.Path))
            {
                throw new RouteNotFoundException(message);
            }

            var routeInfo = _routes[route.Path];
            // Because the method awaits inside the using, the scope lives until the handler task
            // completes, keeping scoped dependencies valid for async handlers.
            using var scope = _serviceProvider.CreateScope();

            object routeInstance;

            try
            {
                // ActivatorUtilities resolves constructor arguments from the scope, so controller
                // types need not be registered in the container.
                routeInstance = ActivatorUtilities.CreateInstance(scope.ServiceProvider, routeInfo.Type)!;
            }
            catch (Exception innerException)
            {
                throw new RouteCreateException("Ошибка создания экземпляра: " + routeInfo.Type.FullName + " " + ExceptionHelper.GetAllInnerExceptionMessage(innerException));
            }

            try
            {
                var routeData = new RouteData(routeInstance, message, routeInfo.Method, route.QueryParameters);
                return await _activator.InvokeAsync(routeData);
            }
            catch (Exception innerException)
            {
                throw new RouteHandlerException(
                    $"Ошибка вызова обработчика на метод [{routeInfo.Type.FullName}.{routeInfo.Method.Name}] {routeInstance} : {routeInfo.Method}", innerException);
            }
        }

        /// <summary>
        /// Joins the class and method templates with '/', skipping empty ones, then lowercases and
        /// trims outer slashes; for example, class 'Api/Users' and method 'Get' give
        /// 'api/users/get'.
        /// </summary>
        private string GetMethodPath(Type type, MethodInfo method)
        {
            var result = new List<string>();

            var classAttribute = type.GetCustomAttribute<TxRouteAttribute>();
            if (classAttribute != null)
            {
                result.Add(classAttribute.Template);
            }

            var methodAttribute = method.GetCustomAttribute<TxRouteAttribute>();
            if (methodAttribute != null)
            {
                result.Add(methodAttribute.Template);
            }

            var nonEmptyTemplates = result.Where(x => !string.IsNullOrEmpty(x));
            return string.Join("/", nonEmptyTemplates).ToLower().Trim('/');
        }

        private bool IsHandleExists(Type type)
        {
            return type.GetMethod("Handle") != null;
        }

        private void ThrowIfReturnTypeMismatch(MethodInfo[] methods)
        {
            foreach (var methodInfo in methods)
            {
                if (!HandlerHelper.IsReturnTypeMatch(methodInfo))
                {
                    throw new RouteReturnTypeMismatchException($"Несоответствие возвращаемого типа ({methodInfo.ReturnType.Name}) в обработчике: {methodInfo.Name}");
                }
            }
        }

        private PathInfo GetRoutePathInfo(Uri route)
        {
            var path = RemovePathSlash(route.AbsolutePath);
            if (string.IsNullOrEmpty(route.Query))
            {
                return new PathInfo(path, new());
            }

            var parameters = new Dictionary<string, string?>();
            var queryString = HttpUtility.ParseQueryString(route.Query);
            foreach (var key in queryString.AllKeys)
            {
                // Entries without a key, such as a bare 'flag' in the query, are skipped.
                if (string.IsNullOrEmpty(key) || queryString[key] == null)
                {
                    continue;
                }

                // Keys are lowercased to match ConvertParameter's lowercased parameter names;
                // NameValueCollection joins repeated keys with commas, so '?a=1&a=2' yields '1,2'.
                var paramKey = key.ToLower();
                parameters[paramKey] = queryString[key];
            }

            return new PathInfo(path, (Dictionary<string, string?>)parameters!);
        }

        private string RemovePathSlash(string path)
        {
            return path.ToLower().Trim('/');
        }
    }
}
