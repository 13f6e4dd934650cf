/*
 * Asynchronously loads one of three lists: all organisations, only those that can send to Fns, or
 * persons. Each load takes an optional search text that defaults to null.
 */
using System.Threading.Tasks;
using OrgProvider.Router.Models;

namespace OrgProvider.Interface
{
    /// <summary>
    /// Списки организаций и физических лиц
    /// </summary>
    public interface IOrgProvider
    {
        Task<OrgListResponseMessage> LoadAllOrganization(string searchText = null);

        Task<OrgListResponseMessage> LoadOnlyOrgThatCanSendToFns(string searchText = null);

        Task<OrgListResponseMessage> LoadPersonList(string searchText = null);
    }
}
