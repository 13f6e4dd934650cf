using System;
using CommonModule.Interfaces.BaseFactory;

namespace CommonModule.CommonFactory
{
    /// <summary>
    /// Same registry restricted to enum keys; adds no behaviour of its own.
    /// </summary>
    public class BaseFactoryForEnum<TKey,TValue> : BaseFactory<TKey,TValue>, IBaseFactoryForEnum<TKey,TValue> 
        where TKey:Enum where TValue : class
    {
        
    }
}
