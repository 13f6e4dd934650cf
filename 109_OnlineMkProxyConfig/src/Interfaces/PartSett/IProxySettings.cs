namespace OnlineMkProxy.Config.Interfaces.PartSett
{
    public interface IProxySettings
    {
        string Login { get; }
        string Password { get; }
        string Url { get; }
    }
}
