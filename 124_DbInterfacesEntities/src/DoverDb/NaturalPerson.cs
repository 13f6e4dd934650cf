/*
 * Natural-person record holding name parts, tax and registration numbers, birth date, address and
 * identity-document details, all as strings. It also has an integer PersonType role and a short
 * Employee value.
 */
namespace Db.Interfaces.Entities.DoverDb
{
    public class NaturalPerson
    {
        //FIO
        public string Id { get; set; }

        public string Inn { get; set; }

        /// <summary>
        /// Name parts are tested and cleared through NaturalPersonExtension. Its NameEmpty returns
        /// true if any one of the three is null or empty.
        /// </summary>
        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string Patronymic { get; set; }

        /// <summary>
        ///     for ip
        /// </summary>
        public string OgrnIp { get; set; }

        public string CitizenIp { get; set; }
        
        /// <summary>
        /// Birthday and the Doc* dates are strings, so no date parsing or checking happens at this
        /// level.
        /// </summary>
        public string Birthday { get; set; }

        public string Address { get; set; }

        public string DocType { get; set; }

        public string DocNum { get; set; }

        public string DocDate { get; set; }

        public string DocDep { get; set; }

        public string DocDepNum { get; set; }

        /// <summary>
        ///     1 - Employee
        ///     2 - Manager
        ///     3 - Proxy
        /// </summary>
        public int PersonType { get; set; }

        public string Snils { get; set; }

        public short Employee { get; set; }

        // for ID specific to fss
        public string Rns { get; set; }

        public string KpsFss { get; set; }
        public string Gender { get; set; }
    }
}
