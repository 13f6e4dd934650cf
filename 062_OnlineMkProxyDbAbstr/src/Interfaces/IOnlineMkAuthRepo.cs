/*
 * Extends the generic repository for stored authorization data with lookups of the current entry,
 * deletion of old entries and saving of new tokens.
 */
using System;
using System.Collections.Generic;
using OnlineMkProxy.Db.Abstr.Entries;
using OnlineMkProxy.Db.Abstr.Interfaces.Base;

namespace OnlineMkProxy.Db.Abstr.Interfaces
{
    public interface IOnlineMkAuthRepo : IRepositoryBase<OnlineMkAuthParams>
    {
        public OnlineMkAuthParams GetActualByOneOfLogin(List<string> loginsList);
        public OnlineMkAuthParams GetActualAuthParams();

        public void DeleteOldAuthData();

        public void DeleteOldAuthData(string login);

        /// <summary>
        /// The token expiry passed here is in local time.
        /// </summary>
        public void SaveNewData(string login, string authToken, string refreshToken, DateTime tokenExpireLocalTime);
    }
}
