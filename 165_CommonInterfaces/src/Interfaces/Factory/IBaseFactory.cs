/*
 * Keyed registry contract that stores an implementation under a key and retrieves it later.
 */
namespace Common.Interfaces.Interfaces.Factory
{
    public interface IBaseFactory<in TKey, TValue>
        where TValue : class
    {
        void AddInstance(TKey key, TValue implement);
        TValue GetInstance(TKey key);
    }
}
