/*
 * Container contract used both to register services and to resolve them. AddSingleton overloads
 * register by generic type pair, by runtime Type, by name or as a ready instance, and
 * AddPerTreadLifeManage registers with or without a service type. Each Add returns the collection
 * so calls can be chained. Resolve returns one service, optionally by the name it was registered
 * under, and ResolveAll returns every registration of a type.
 */
using System;
using System.Collections.Generic;

namespace DepInj.Interfaces
{
    public interface IServiceCollection
    {
        IServiceCollection AddSingleton<TService, TImplementation>()
            where TService : class
            where TImplementation : class, TService;

        IServiceCollection AddSingleton(Type service, Type implementation);

        IServiceCollection AddSingleton<TService, TImplementation>(string name)
            where TService : class
            where TImplementation : class, TService;

        IServiceCollection AddSingleton<TService>(object instance) where TService : class;

        IServiceCollection AddSingleton<TService>(object instance, string name) where TService : class;

        IServiceCollection AddPerTreadLifeManage<TImplementation>() where TImplementation : class;

        IServiceCollection AddPerTreadLifeManage<TService, TImplementation>()
            where TService : class
            where TImplementation : class, TService;

        T Resolve<T>();

        T Resolve<T>(string name);

        IEnumerable<T> ResolveAll<T>();
    }
}
