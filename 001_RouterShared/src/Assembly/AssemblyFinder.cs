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
                .SelectMany(LoadableTypes)
                .Where(type => type.IsClass && !type.IsAbstract && typeof(IRouteHandler).IsAssignableFrom(type));

        /// <summary>
        /// Where some types of an assembly use a framework that this machine lacks (the WPF views off Windows), the others.
        /// </summary>
        private static IEnumerable<Type> LoadableTypes(System.Reflection.Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (System.Reflection.ReflectionTypeLoadException e)
            {
                return e.Types.Where(type => type != null);
            }
        }
    }
}
