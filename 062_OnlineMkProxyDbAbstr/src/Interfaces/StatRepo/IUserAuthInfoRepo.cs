/*
 * Extends the login info repository with one method that saves the successful login, a hash of the
 * login list, the list itself and its count.
 */
using System.Threading.Tasks;
using OnlineMkProxy.Db.Abstr.Entries.Statistik;
using OnlineMkProxy.Db.Abstr.Interfaces.Base;

namespace OnlineMkProxy.Db.Abstr.Interfaces.StatRepo
{
    public interface IUserAuthInfoRepo : IRepositoryBase<UserAuthInfo>
    {
        Task SaveNewInfoAboutAuthData(string authSuccessLogin, string authLoginListHash, string loginList, int countOfLogin);
    }
}
