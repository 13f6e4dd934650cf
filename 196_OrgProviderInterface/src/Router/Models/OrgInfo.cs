/*
 * One list entry held in OrgListResponseMessage.Data: identifiers, names and registration codes of
 * an organisation or a person. Every field is a plain string except the IsLegal flag.
 */
namespace OrgProvider.Router.Models
{
    /// <summary>
    /// Организация или физическое лицо из списка
    /// </summary>
    public class OrgInfo
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string Inn { get; set; }

        public string Kpp { get; set; }

        public string ResponsiblePersonName { get; set; }

        public string BoxName { get; set; }

        public string Rns { get; set; }

        public string KpsFss { get; set; }

        public string DocType { get; set; }

        /// <summary>
        /// Kept as a string, so its format is whatever the source supplies.
        /// </summary>
        public string DocDate { get; set; }

        public string LastName { get; set; }

        public string FirstName { get; set; }

        public string Patronymic { get; set; }

        public bool IsLegal { get; set; }
    }
}
