using Common.Interfaces.Enums;

namespace PoA.Interface.Models
{
    /// <summary>
    /// Describes one party, used for both the grantor (From) and the grantee (To) of a power of
    /// attorney.
    /// </summary>
    public interface ITrustedPartDescription
    {
        /// <summary>
        /// OrgInn and OrgKpp may be empty, so code must not assume they are present.
        /// </summary>
        OrgType OrgType { get;  }

        /// <summary>
        /// ИНН организации - в некоторых случаях может быть не заполнен
        /// </summary>
        string OrgInn { get;  }

        /// <summary>
        /// КПП организации - в некоторых случаях может быть не заполнен
        /// </summary>
        string OrgKpp { get;  }

        /// <summary>
        /// Короткое имя организации - наименование организации с ИНН
        /// </summary>
        string OrgName { get;  }

        /// <summary>
        /// Основной государственный регистрационный номер
        /// </summary>
        string Ogrn { get;  }

        /// <summary>
        /// В каком отделе находится сйчас - если это локации
        /// </summary>
        string PostName { get;  }

        /// <summary>
        /// Где находится - если это локации
        /// </summary>
        string Address { get;  }

        /// <summary>
        /// Ответственный от лица
        /// </summary>
        ITrustedResponsiblePerson ResponsiblePerson { get;  }
    }
}
