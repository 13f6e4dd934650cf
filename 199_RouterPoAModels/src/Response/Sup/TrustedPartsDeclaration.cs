using Common.Interfaces.Enums;

namespace Router.PoA.Models.Response.Sup
{
    /// <summary>
    /// Сторона доверенности (доверитель или представитель) для страницы.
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
