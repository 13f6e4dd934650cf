/*
 * The same key-to-instance registry as BaseFactory, limited at compile time to enum keys.
 */
using System;
using Common.Interfaces.Interfaces.Factory;

namespace Common.Interfaces.Impl.Factories
{
    public class BaseFactoryForEnum<TKey,TValue> : BaseFactory<TKey,TValue>, IBaseFactoryForEnum<TKey,TValue> 
        where TKey:Enum where TValue : class
    {
        
    }
}
