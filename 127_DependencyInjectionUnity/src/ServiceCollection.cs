/*
 * Adapts one Unity container to IServiceCollection: every Add method registers a singleton and
 * returns this collection so calls can be chained, and the Resolve methods read from the same
 * container.
 */
using System;
using Unity;
using Unity.Extension;
using System.Collections.Generic;
using DependencyInjection.Interfaces;

namespace DependencyInjection.Unity
{
    public class ServiceCollection : IServiceCollection
    {
        /// <summary>
        /// This instance owns the container, and all registrations and resolutions go through it.
        /// </summary>
        private readonly UnityContainer _container = new UnityContainer();

        public ServiceCollection()
        {
            // The Diagnostic extension is added at construction, so it is in place before any
            // registration or resolve.
            _container.AddExtension(new Diagnostic());
        }

        public IServiceCollection AddSingleton<TService, TImplementation>() where TService : class where TImplementation : class, TService
        {
            _container.RegisterSingleton<TService, TImplementation>();
            return this;
        }

        public IServiceCollection AddSingleton(Type service, Type implementation)
        {
            _container.RegisterSingleton(service, implementation);
            return this;
        }

        public IServiceCollection AddSingleton<TService, TImplementation>(string name) where TService : class where TImplementation : class, TService
        {
            _container.RegisterSingleton<TService, TImplementation>(name);
            return this;
        }

        public IServiceCollection AddSingleton<TService>(object instance) where TService : class
        {
            // The unnamed instance is registered with an explicit container-controlled lifetime.
            _container.RegisterInstance(typeof(TService), instance, new global::Unity.Lifetime.ContainerControlledLifetimeManager());
            return this;
        }

        public IServiceCollection AddSingleton<TService>(object instance, string name) where TService : class
        {
            // The named overload passes no lifetime manager, so Unity's default for instances
            // applies.
            _container.RegisterInstance(typeof(TService), name, instance);
            return this;
        }

        public T Resolve<T>() => _container.Resolve<T>();

        public T Resolve<T>(string name) => _container.Resolve<T>(name);

        /// <summary>
        /// Unity's ResolveAll returns named registrations, so unnamed singletons are not included.
        /// </summary>
        public IEnumerable<T> ResolveAll<T>() => _container.ResolveAll<T>();
    }
}
