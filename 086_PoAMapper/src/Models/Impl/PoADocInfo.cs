/*
 * Carries the mapped details of one power of attorney. Its expiry status is worked out from the
 * begin and end dates against the current clock.
 */
using System;
using PoA.Common.BaseTypes.Enums;
using PoA.Interface.Models;

namespace PoA.Mapper.Models.Impl
{
    public class PoADocInfo : IPoADocInfo
    {
        // ReSharper disable once MemberCanBePrivate.Global
        public string Id { get; set; }

        public bool IsElectron { get; set; }
        public string Number { get; set; }
        public DateTime? BeginDate { get; set; }
        public DateTime? ExpireDate { get; set; }

        public ITrustedPartDescription From { get; set; }
        public ITrustedPartDescription To { get; set; }
        public IDegreeOfTrust TrustDegree { get; set; }

        /// <summary>
        /// Computed on every read rather than stored, so the same object can report a different
        /// status as DateTime.Now moves on.
        /// </summary>
        public PoAExpiredType ExpiredType => DetectExpiredType(ExpireDate, BeginDate);

        public string FileName { get; set; }
        public string CodeIFns { get; set; }

        public string ProgramVersion { get; set; }

        /// <summary>
        /// Checks run in order: a missing date gives None, an end at or before now gives Expired,
        /// an end within 30 days gives ShortExpire, a begin after now gives Expired, and anything
        /// else gives None.
        /// </summary>
        private PoAExpiredType DetectExpiredType(DateTime? expiredDate, DateTime? beginDate)
        {
            //НЕ действующая дата
            if (!expiredDate.HasValue)
            {
                return PoAExpiredType.None;
            }

            if (!beginDate.HasValue)
            {
                return PoAExpiredType.None;
            }

            DateTime expDate = expiredDate.Value;
            DateTime begDate = beginDate.Value;

            //нужно выяснить тип срока действия
            //если прошло 
            if (expDate <= DateTime.Now)
            {
                return PoAExpiredType.Expired;
            }

            //если меньше 30 дней
            DateTime borderDate = DateTime.Now.AddDays(30);
            // Because this check comes before the begin check, a start date in the future with an
            // end within 30 days yields ShortExpire. For example, a document that began yesterday
            // and ends in 10 days gives ShortExpire, and one ending in 60 days gives None.
            if (expDate <= borderDate)
            {
                return PoAExpiredType.ShortExpire;
            }

            //проверяем на досрочное окончание
            if (begDate > DateTime.Now)
            {
                return PoAExpiredType.Expired;
            }

            return PoAExpiredType.None;
        }
    }
}
