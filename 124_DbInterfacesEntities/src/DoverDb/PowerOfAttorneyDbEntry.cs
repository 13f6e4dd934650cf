/*
 * Power-of-attorney record keyed by a string Id. It stores two INN/KPP pairs, a number, a name,
 * dates, a code and the raw XML file.
 */
namespace Db.Interfaces.Entities.DoverDb
{
    public class PowerOfAttorneyDbEntry
    {
        public string Id { get; set; }

        public string InnPowerOfAttorney { get; set; }

        public string KppPowerOfAttorney { get; set; }

        public string Inn { get; set; }

        public string Kpp { get; set; }

        public string Number { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Dates and DateExp are plain strings, so callers must parse them before comparing or
        /// checking expiry.
        /// </summary>
        public string Dates { get; set; }

        public string DateExp { get; set; }

        /// <summary>
        /// These person ids are plain strings, not navigation properties.
        /// </summary>
        public string IdPersonRps { get; set; }

        public string IdPersonPrc { get; set; }

        public string IdPersonPowerOfAttorney { get; set; }

        public string Code { get; set; }

        public byte[] FileXml { get; set; }
    }
}
