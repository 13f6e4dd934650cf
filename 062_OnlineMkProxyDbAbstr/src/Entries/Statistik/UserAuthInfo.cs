/*
 * Keeps information about logins: the login that succeeded, the local login, a hash of logins and
 * a login count.
 */
using System.ComponentModel.DataAnnotations;

namespace OnlineMkProxy.Db.Abstr.Entries.Statistik
{
    public class UserAuthInfo
    {
        [Key] public string Id { get; set; }
        public string AuthSuccessLogin { get; set; }
        public string LocalAuthLogin { get; set; }
        public string HashOfLogin { get; set; }
        public int CountOfLogin { get; set; }
    }
}
