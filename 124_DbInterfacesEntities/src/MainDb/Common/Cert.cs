/*
 * Certificate record identified by thumbprint. It holds the subject name, emails, issuer,
 * organization, serial number and raw content bytes.
 */
using System;

namespace Db.Interfaces.Entities.MainDb.Common
{
    public class Cert
    {
        public string Thumb { get; set; }

        public string Cn { get; set; }

        public string Emails { get; set; }

        /// <summary>
        /// Before and After are not nullable, so when unset they default to DateTime.MinValue.
        /// </summary>
        public DateTime Before { get; set; }

        public DateTime After { get; set; }

        public string CodeImns { get; set; }

        public string Issuer { get; set; }

        public string OrgName { get; set; }

        public byte[] Content { get; set; }

        public string SerialNumber { get; set; }
    }
}
