using Common.Interfaces.Enums;

namespace Router.PoA.Models.Response.Sup
{
    /// <summary>
    /// One side of a listed PoA: the organisation and its responsible person.
    /// </summary>
    public class TrustedPartsDeclaration
    {
        public OrgType OrgType { get; set; }

        public string CompanyName { get; set; }

        public string Inn { get; set; }

        public string LastName { get; set; }

        public string Name { get; set; }

        public string Patronymic { get; set; }
    }
}
