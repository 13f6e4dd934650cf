/*
 * Uses reflection to decide whether a method's return type qualifies it as a handler. A method
 * matches if it returns IHandlerResult or an implementing type, returns Task<IHandlerResult>, or
 * returns any generic Task<T>.
 */
using Router.Interfaces.Results;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Router.Shared.Support
{
    public static class HandlerHelper
    {
        public static bool IsReturnTypeMatch(MethodInfo method)
        {
            return IsReturnTypeAssignable(method) 
            || IsReturnTypeTask(method) 
            || IsAsyncMethod(method);
        }

        /// <summary>
        /// Requires both the async state-machine attribute and an assignable return type, so an
        /// async method returning plain Task fails this check.
        /// </summary>
        public static bool IsAsyncMethod(MethodInfo method)
        {
            var attType = typeof(AsyncStateMachineAttribute);

            // Obtain the custom attribute for the method.
            // The value returned will be null if the attribute isn't found.
            var attrib = (AsyncStateMachineAttribute) method
                .GetCustomAttribute(attType);

            // Return true if the attribute was found.
            return (attrib != null) && IsReturnTypeAssignable(method);
        }

        /// <summary>
        /// Checks only the generic definition, so Task&lt;string&gt; passes (true) while
        /// non-generic Task and void fail (false).
        /// </summary>
        public static bool IsReturnTypeTask(MethodInfo method)
        {
            if (!method.ReturnType.IsGenericType) return false;

            return method.ReturnType.GetGenericTypeDefinition() == typeof(Task<>);
        }

        /// <summary>
        /// Task&lt;T&gt; is not covariant, so Task&lt;HandlerResultBase&gt; fails the second test
        /// here and is accepted only through IsReturnTypeTask.
        /// </summary>
        private static bool IsReturnTypeAssignable(MethodInfo method) =>
            typeof(IHandlerResult).IsAssignableFrom(method.ReturnType) 
            || typeof(Task<IHandlerResult>).IsAssignableFrom(method.ReturnType);
    }
}
