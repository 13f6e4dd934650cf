using System;
using PoA.Common.BaseTypes.Enums;

namespace PoA.Interface.Models
{
    /// <summary>
    /// Класс который хранит в себе информацию о PoA сведения о правах на электронную машину, кто от какого лица и тд.
    /// </summary>
    public interface IPoADocInfo
    {
        /// <summary>
        /// Строка е Guid в строковом формате
        /// </summary>
        string Id { get; set; }

        /// <summary>
        /// Id, IsElectron, FileName and ProgramVersion are the only settable members; everything
        /// else is get-only on this interface.
        /// </summary>
        bool IsElectron { get; set; }

        /// <summary>
        /// Номер доверенности
        /// </summary>
        string Number { get; }

        /// <summary>
        /// Дата с которой доверенность начинает действовать - может быть null
        /// 
        /// </summary>
        DateTime? BeginDate { get; }

        /// <summary>
        /// Дата до которой доверенность действует
        /// </summary>
        DateTime? ExpireDate { get; }

        /// <summary>
        /// Кто дает разрешение - представитель дающий доверие
        /// </summary>
        ITrustedPartDescription From { get; }

        /// <summary>
        /// Кому дает право - представитель кому делегируется полномочие
        /// </summary>
        ITrustedPartDescription To { get; }

        /// <summary>
        /// Степень доверия
        /// </summary>
        IDegreeOfTrust TrustDegree { get; }

        /// <summary>
        /// ExpiredType is held apart from ExpireDate, which may be null, so check both when judging
        /// expiry.
        /// </summary>
        PoAExpiredType ExpiredType { get; }

        string FileName { get; set; }

        string CodeIFns { get; }

        string ProgramVersion { get; set; }
    }
}
