/*
 * Pairs a controller type with the handler method registered for one route path in the router's
 * table.
 */
using System;
using System.Reflection;

namespace Router.Base.Models
{
    internal class RouterInfo
    {
        public Type Type { get; set; } = null!;

        public MethodInfo Method { get; set; } = null!;

        public RouterInfo(Type type, MethodInfo method)
        {
            Type = type;
            Method = method;
        }
    }
}
