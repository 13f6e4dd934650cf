/*
 * Wraps one Unity container behind IServiceCollection: the Add methods record singleton, instance
 * and per-thread registrations, and the Resolve methods then build objects from them. Every Add
 * method returns the same collection so calls can be chained, and all members share the one
 * private container.
 */
using System;
using System.Collections.Generic;
using DepInj.Interfaces;
using Unity;
using Unity.Lifetime;
using Unity.Resolution;
using DepInj.Interfaces;

namespace DepInj.Unity
{
    public class ServiceCollection : IServiceCollection
    {
        /// <summary>
        /// Owned by this instance alone; registrations are only visible to Resolve calls on the
        /// same collection.
        /// </summary>
        private readonly UnityContainer _container = new UnityContainer();

        public ServiceCollection()
        {
            // The Diagnostic extension is added in the constructor, so it is in place before any
            // registration or resolution.
            _container.AddExtension(new Diagnostic());
        }

        public IServiceCollection AddSingleton<TService, TImplementation>()
            where TService : class
            where TImplementation : class, TService
        {
            _container.RegisterSingleton<TService, TImplementation>();

            return this;
        }

        public IServiceCollection AddSingleton(Type service, Type implementation)
        {
            _container.RegisterSingleton(service, implementation);

            return this;
        }

        public IServiceCollection AddSingleton<TService, TImplementation>(string name)
            where TService : class
            where TImplementation : class, TService
        {
            // A named registration is kept apart from the unnamed one and is reached through
            // Resolve with the same name.
            _container.RegisterSingleton<TService, TImplementation>(name);

            return this;
        }

        public IServiceCollection AddSingleton<TService>(object instance) where TService : class
        {
            // The caller's existing object is stored, so every Resolve of TService returns that
            // object rather than a new one.
            _container.RegisterInstance(typeof(TService), instance, new ContainerControlledLifetimeManager());
            return this;
        }

        public IServiceCollection AddSingleton<TService>(object instance, string name) where TService : class
        {
            // No lifetime manager is passed here, so Unity's default for instances applies.
            _container.RegisterInstance(typeof(TService), name, instance);
            return this;
        }

        public IServiceCollection AddPerTreadLifeManage<TImplementation>() where TImplementation : class
        {
            // The concrete type is registered as itself, so Resolve must ask for TImplementation
            // directly.
            _container.RegisterType<TImplementation>(new PerThreadLifetimeManager());
            return this;
        }

        public IServiceCollection AddPerTreadLifeManage<TService, TImplementation>() where TService : class where TImplementation : class, TService
        {
            // Each thread gets its own instance, created on that thread's first Resolve and reused
            // afterwards on the same thread.
            _container.RegisterType<TService, TImplementation>(new PerThreadLifetimeManager());
            return this;
        }

        public T Resolve<T>()
        {
            return _container.Resolve<T>();
        }

        public T Resolve<T>(string name)
        {
            // Only finds registrations made under this exact name.
            return _container.Resolve<T>(name);
        }

        public IEnumerable<T> ResolveAll<T>()
        {
            return _container.ResolveAll<T>();
        }

    }
}
