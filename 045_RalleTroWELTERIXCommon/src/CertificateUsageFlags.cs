using System;

namespace RalleTro.WELTERIX.Common
{
    /// <summary>
    /// Bits are not declared in numeric order: Exchange is 2, Authentication 4 and
    /// DirectorSignature 8. Bit 64 and the bits from 4096 to 32768 are unused, so pick one of them
    /// for a new flag. The combined values work out as All = 15, AllPfr = 180, AllFss = 772 and
    /// CommonAll = 4031, which is every bit up to 2048 except 64. Authentication belongs to All,
    /// AllPfr and AllFss alike, so that bit alone does not tell which system a certificate is for.
    /// </summary>
    [Flags]
    public enum CertificateUsageFlags
    {
        /// <summary>
        ///     Подпись налогоплательщика
        /// </summary>
        AccountantSignature = 1,
        /// <summary>
        ///     Подпись руководителя
        /// </summary>
        DirectorSignature = 1 << 3,
        /// <summary>
        ///     Шифрование
        /// </summary>
        Exchange = 1 << 1,
        /// <summary>
        ///     Цифровая подпись, ключ (owner определяется контекстом)
        /// </summary>
        Authentication = 1 << 2,

        /// <summary>
        ///     Подпись сотрудника ПФР
        /// </summary>
        PfrAccountantSignature = 1 << 4,
        /// <summary>
        ///     Подпись руководителя ПФР
        /// </summary>
        PfrDirectorSignature = 1 << 7,
        /// <summary>
        ///     Шифрование в системе ПФР
        /// </summary>
        PfrExchange = 1 << 5,

        /// <summary>
        ///     Подпись сотрудника ФСС
        /// </summary>
        FssSignature = 1 << 8,
        /// <summary>
        ///     Шифрование в системе ФСС
        /// </summary>
        FssExchange = 1 << 9,
        
        /// <summary>
        ///     Подпись сотрудника ТОГС
        /// </summary>
        TogsSignature = 1 << 10,
        /// <summary>
        /// Шифрование в системе ТОГС
        /// </summary>
        TogsExchange = 1 << 11,

        /// <summary>
        ///     Сертификат для подписания как от руководителя, так и от налогоплательщика
        /// </summary>
        All = AccountantSignature | DirectorSignature | Exchange | Authentication,
        /// <summary>
        ///     Все сертификаты для ПФР
        /// </summary>
        AllPfr = PfrAccountantSignature | PfrDirectorSignature | PfrExchange | Authentication,
        /// <summary>
        /// Все сертификаты для ФСС
        /// </summary>
        AllFss = FssSignature | FssExchange | Authentication,

        /// <summary>
        /// Полный набор сертификатов для работы с ФСС
        /// </summary>
        FssSignatureAndFssExchange = FssSignature | FssExchange,

        /// <summary>
        /// Полный набор сертификатов для работы с ТОГС
        /// </summary>
        TogsSignatureAndExchange = TogsSignature | TogsExchange,

        /// <summary>
        /// Сертификат, подходящий для решения любой задачи
        /// </summary>
        CommonAll = All | AllPfr | AllFss | TogsSignatureAndExchange,
        /// <summary>
        ///  Любой, не определеный сертификат
        /// </summary>
        Any = 1 << 16,
        /// <summary>
        /// Unknown is zero, so HasFlag(Unknown) is true for every value and masking with it always
        /// gives zero. Test for it with equality instead. Any (65536) lies outside CommonAll.
        /// </summary>
        Unknown = 0
    }
}
