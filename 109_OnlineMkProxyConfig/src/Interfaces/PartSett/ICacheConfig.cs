namespace OnlineMkProxy.Config.Interfaces.PartSett
{
    public interface ICacheConfig
    {
        bool IsCacheEnabled { get; }
        IDbSettings DbSettings { get; }
    }
}
