/*
 * Asynchronous contract that authenticates by login and password and generates a one-time token
 * for a login.
 */
using System.Threading.Tasks;

namespace ExternalService.Interface.OsIntegration
{
    public interface IOsAuthService
    {
        Task<string> AuthByLoginAndPassword(string login, string password);
        Task<string> GenerateAuthOnceToken(string sessionToken, string login);
    }
}
