/*
 * Box record for an organization, keyed by a string Id. It holds INN/KPP, a password, a main
 * email, and key ids and email addresses for each department.
 */
namespace Db.Interfaces.Entities.MainDb.Common
{
    public class Boxes
    {
        public string Id { get; set; }

        public string OrgName { get; set; }

        public string Inn { get; set; }

        public string Kpp { get; set; }

        public string Email { get; set; }

        public string Password { get; set; }

        public string StatKeyId { get; set; }

        /// <summary>
        /// Each department has its own email field (Rpn, Stat, Fss, Pfr) besides the main Email.
        /// Any of them may be null.
        /// </summary>
        public string RpnEmail { get; set; }

        public string StatEmail { get; set; }

        public string FssEmail { get; set; }

        //subboxes
        public bool Representative { get; set; }

        public string PfrEmail { get; set; }

        public string PfrKeyId { get; set; }
    }
}
