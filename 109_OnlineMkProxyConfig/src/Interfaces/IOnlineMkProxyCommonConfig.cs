using OnlineMkProxy.Config.Interfaces.PartSett;

namespace OnlineMkProxy.Config.Interfaces
{
    /// <summary>
    /// Настройки прокси к МК-Онлайн
    /// </summary>
    public interface IOnlineMkProxyCommonConfig
    {
        IOnlineMkConnectionSettings OnlineMkConnectionSettings { get; }
        IMitaTroSettings MitaTroSettings { get; }
        ICacheConfig CacheConfig { get; }
        IInitiatorSettings InitiatorInfo { get; }
        ICommonStatConfig CommonStatConfig { get; }
        IProxySettings ProxySettings { get; }
    }
}
