/*
 * Keeps one instance per key: AddInstance registers an instance under a key, and GetInstance
 * returns it. Both throw a plain Exception when misused.
 */
using System;
using System.Collections.Generic;
using Common.Interfaces.Interfaces.Factory;

namespace Common.Interfaces.Impl.Factories
{
    public abstract class BaseFactory<TKey, TValue> : IBaseFactory<TKey, TValue> where TValue : class
    {
        private readonly Dictionary<TKey, TValue> _dictionary;
        protected BaseFactory()
        {
            _dictionary = new Dictionary<TKey, TValue>();
        }

        public void AddInstance(TKey key, TValue implement)
        {
            // A duplicate key is rejected instead of overwriting the instance already registered.
            if (this._dictionary.ContainsKey(key))
            {
                throw new Exception(string.Format("В файбрике уже есть элемент [{0}]!", (object) key));
            }

            this._dictionary.Add(key, implement);
        }

        public TValue GetInstance(TKey key)
        {
            // An unregistered key throws instead of returning null.
            if (this._dictionary.ContainsKey(key))
            {
                return this._dictionary[key];
            }

            throw new Exception(string.Format("В фабрике не найдено ключа [{0}]", (object)key));
        }
    }
}
