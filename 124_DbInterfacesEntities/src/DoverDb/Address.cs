/*
 * Plain address entity with one string per address part and no validation. Id is a string key
 * rather than a number.
 */
namespace Db.Interfaces.Entities.DoverDb
{
    public class Address
    {
        public string Id { get; set; }

        public string Region { get; set; }

        public string Idx { get; set; }

        public string Area { get; set; }

        public string City { get; set; }

        public string Popaggr { get; set; }

        public string Street { get; set; }

        public string House { get; set; }

        public string Building { get; set; }

        public string Apartment { get; set; }
    }
}
