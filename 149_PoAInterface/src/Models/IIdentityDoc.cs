using System;

namespace PoA.Interface.Models
{
    /// <summary>
    /// Identity document of a responsible person. Series and number come as one string, and the
    /// issue date may be null.
    /// </summary>
    public interface IIdentityDoc
    {
        /// <summary>
        /// Серия номер документа
        /// </summary>
        string SeriesAndNumber { get;  }

        /// <summary>
        /// Дата выдачи документа 
        /// </summary>
        DateTime? DateOfDoc { get; }

        /// <summary>
        /// Кем выдан
        /// </summary>
        string IssuedName { get; }

        /// <summary>
        /// Код подразделения где выдан - можно задать в соответствии с ФНС
        /// </summary>
        string CodeOfDocIssued { get;  }

        /// <summary>
        /// Код вида документа
        /// </summary>
        string CodeOfDocType { get;  }
    }
}
