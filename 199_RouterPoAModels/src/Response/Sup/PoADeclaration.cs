using System;
using Router.PoA.Models.Enums;

namespace Router.PoA.Models.Response.Sup
{
    /// <summary>
    /// Доверенность в списке для страницы.
    /// </summary>
    public class PoADeclaration
    {
        public string Id { get; set; }

        public string Number { get; set; }

        public TrustedPartsDeclaration From { get; set; }

        public TrustedPartsDeclaration To { get; set; }

        public PoACommonStatus Status { get; set; }

        public DateTime BeginDate { get; set; }

        public DateTime ExpireDate { get; set; }

        public bool ExtendedInfo { get; set; }
    }
}
