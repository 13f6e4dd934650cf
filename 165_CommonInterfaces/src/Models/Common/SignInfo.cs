/*
 * Details of one signature as shown for a transaction: the certificate and its owner, whether the
 * signature checked out, and when it was made. SignDate is nullable, unlike CertValidityDate.
 */
using System;

namespace Common.Interfaces.Models.Common
{
    /// <summary>
    /// Сведения об одной подписи под документом транзакции.
    /// </summary>
    public class SignInfo
    {
        public string CertificateId { get; set; }

        public DateTime? SignDate { get; set; }

        public bool SignOk { get; set; }

        public string Signer { get; set; }

        public string SerialNumber { get; set; }

        public DateTime CertValidityDate { get; set; }

        public string SignerPosition { get; set; }

        public string CertThumb { get; set; }

        public string OrgName { get; set; }
    }
}
