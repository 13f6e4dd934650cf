/*
 * Static registry that maps a type to one shared instance, kept in a thread-safe dictionary.
 */
using System.Collections.Concurrent;
using System;

namespace FCRenamer
{
    internal class InternalInterfaceProvider
    {
        private static readonly ConcurrentDictionary<Type, Object> Objects = new ConcurrentDictionary<Type, object>();
        public static void AddToSingleton<T>(T objectV)
        {
            // TryAdd keeps the first registration, and any later one for the same type is ignored.
            Objects.TryAdd(typeof(T), objectV);
        }
        public static void AddToSingleton<TInterface, T>(T objectV) where T : TInterface
        {
            // The instance is keyed by TInterface, so lookups must ask for that interface type.
            Objects.TryAdd(typeof(TInterface), objectV);
        }
        public static T GetFromSingleton<T>()
        {
            object objectV;
            // An unregistered type throws, naming the type.
            if (!Objects.TryGetValue(typeof(T), out objectV))
                throw new Exception(string.Format("Внутренняя ошибка. Не найден тип [{0}]", typeof(T)));
            return (T)objectV;
        }
    }
}
