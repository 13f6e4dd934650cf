/*
 * Legal-entity record with Inn, Kpp, Ogrn, name, post and address as strings. PostPersonId is a
 * plain string id, not a navigation property.
 */
namespace Db.Interfaces.Entities.DoverDb
{
    public class LegalPerson
    {
        public string Id { get; set; }

        public string Inn { get; set; }

        public string Kpp { get; set; }

        public string Ogrn { get; set; }

        public string Name { get; set; }

        public string Post { get; set; }

        public string Address { get; set; }

        public string PostPersonId { get; set; }

        // representative
        public string Rns { get; set; }

        public string KpsFss { get; set; }
    }
}
