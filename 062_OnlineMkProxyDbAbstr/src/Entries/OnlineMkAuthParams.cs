/*
 * Holds stored authorization data for one login: the access and refresh tokens, when they were
 * obtained and when the token's life ends.
 */
using System;

namespace OnlineMkProxy.Db.Abstr.Entries
{
    public class OnlineMkAuthParams
    {
        public string IdAuthData { get; set; }
        public string Login { get; set; }
        public string AuthToken { get; set; }
        public string RefreshToken { get; set; }
        public DateTime TimeOfGetData { get; set; }
        public DateTime TimeOfEndTokenLife { get; set; }
    }
}
