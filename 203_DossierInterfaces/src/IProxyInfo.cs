using System.Net;

namespace DossierInterfaces
{
    /// <summary>
    /// Proxy through which the Dossier service is reached.
    /// </summary>
    public interface IProxyInfo
    {
        IAuthByLoginParam LoginParam { get; }
        string Url { get; }
        bool Empty { get; }
        bool Use { get; }
        WebProxy GetWebProxy();
    }
}
