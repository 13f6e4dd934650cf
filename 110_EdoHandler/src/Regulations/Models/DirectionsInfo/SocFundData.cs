namespace EdoHandler.Regulations.Models.DirectionsInfo
{
    /// <summary>
    /// Класс, содержащий информацию, необходимую для работы с Соцфондом
    /// </summary>
    internal class SocFundData
    {
        /// <summary>
        /// Отпечаток сертификата Соцфонда
        /// </summary>
        public string CertificateThumb { get; set; }

        /// <summary>
        /// Номер УПФР (Соцфонда)
        /// </summary>
        public string SocFundNumber { get; set; }
    }
}
