namespace Services.Shared.Interfaces
{
    /// <summary>
    /// Значения по ключу, общие для окон модуля
    /// </summary>
    public interface IKeyValueCache
    {
        T Get<T>(string key, T defaultValue);

        void Set<T>(string key, T value);
    }
}
