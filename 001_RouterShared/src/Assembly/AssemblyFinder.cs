using System;
using System.Collections.Generic;
using System.Linq;
using Router.Interfaces;

namespace Router.Shared.Assembly
{
    /// <summary>
    /// Поиск контроллеров роутера в загруженных программой сборках
    /// </summary>
    public static class AssemblyFinder
    {
        /// <summary>
        /// Неабстрактные классы загруженных сборок, реализующие <see cref="IRouteHandler"/>
        /// </summary>
        public static IEnumerable<Type> FindControllerTypes() =>
            AppDomain.CurrentDomain.GetAssemblies()
                .Where(assembly => !assembly.IsDynamic)
                .SelectMany(assembly => assembly.GetTypes())
                .Where(type => type.IsClass && !type.IsAbstract && typeof(IRouteHandler).IsAssignableFrom(type));
    }
}
