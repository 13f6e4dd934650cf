using System;

namespace Common.Interfaces.Interfaces.Factory
{
    /// <summary>
    /// Registry keyed by an enum value.
    /// </summary>
    public interface IBaseFactoryForEnum<in TKey, TValue> : IBaseFactory<TKey, TValue>
        where TKey : Enum
        where TValue : class
    {
    }
}
