namespace CryptoOperations.Interface.Sup
{
    /// <summary>
    /// Информация о установленном крипто-провадере
    /// </summary>
    public interface ICryptProvInf
    {
        /// <summary>
        /// Имя провайдера
        /// </summary>
        string ProvName { get; set; }

        /// <summary>
        /// Старшая версия
        /// </summary>
        uint MajorVer { get; set; }

        /// <summary>
        /// Младшая версия
        /// </summary>
        uint MinorVer { get; set; }
    }
}
