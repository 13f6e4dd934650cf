using System.Collections.Generic;
using System.Threading.Tasks;

namespace DossierInterfaces
{
    /// <summary>
    /// Client of the Dossier service: sign in, then look organisations up by INN.
    /// </summary>
    public interface IOrgInfoService
    {
        bool LoginSucces { get; }
        Task AuthorizeAsync(IEnumerable<IAuthByLoginParam> users);
        Task<IOrgInfo> GetInfoByInnAsync(string inn);
    }
}
