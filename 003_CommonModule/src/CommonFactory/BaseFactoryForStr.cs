/*
 * Key-to-instance registry from BaseFactory, keyed by strings and exposed through
 * IBaseFactoryFroStr.
 */
using Common.Interfaces.Impl.Factories;
using CommonModule.Interfaces.BaseFactory;

namespace CommonModule.CommonFactory
{
    public class BaseFactoryForStr<TValue> : BaseFactory<string, TValue>, IBaseFactoryFroStr<TValue> where TValue : class
    {
        
    }
}
