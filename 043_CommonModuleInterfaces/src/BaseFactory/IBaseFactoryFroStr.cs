using Common.Interfaces.Interfaces.Factory;

namespace CommonModule.Interfaces.BaseFactory
{
    /// <summary>
    /// Registry keyed by a string.
    /// </summary>
    public interface IBaseFactoryFroStr<TValue> : IBaseFactory<string, TValue>
        where TValue : class
    {
    }
}
