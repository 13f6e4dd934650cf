using System;

namespace Router.PoA.Models.Response.Sup
{
    /// <summary>
    /// One listed PoA. Status holds a PoAStatus for an electronic PoA and a PoACommonStatus for one read from
    /// the PoA files; ExtendedInfo tells that api/poa/extendedInfo has text for it.
    /// </summary>
    public class PoADeclaration
    {
        public string Id { get; set; }

        public string Number { get; set; }

        public DateTime BeginDate { get; set; }

        public DateTime ExpireDate { get; set; }

        public TrustedPartsDeclaration From { get; set; }

        public TrustedPartsDeclaration To { get; set; }

        public object Status { get; set; }

        public bool ExtendedInfo { get; set; }
    }
}
