/*
 * Mutable description of one party to a power of attorney: organisation type, identifiers, name,
 * post, address, and the responsible person, held through the ITrustedResponsiblePerson interface.
 */
using Common.Interfaces.Enums;
using PoA.Interface.Models;

namespace PoA.Mapper.Models.Impl
{
    /// <summary>
    ///     Описание доверенной стороны
    /// </summary>
    public class TrustedPartDescription : ITrustedPartDescription
    {
        public OrgType OrgType { get; set; }

        public string OrgInn { get; set; }

        public string OrgKpp { get; set; }

        public string OrgName { get; set; }

        public string Ogrn { get; set; }

        public string PostName { get; set; }

        public string Address { get; set; }

        public ITrustedResponsiblePerson ResponsiblePerson { get; set; }
    }
}
