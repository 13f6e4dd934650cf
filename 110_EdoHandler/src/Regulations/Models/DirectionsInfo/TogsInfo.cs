namespace EdoHandler.Regulations.Models.DirectionsInfo
{
    /// <summary>
    /// Класс, содержащий информацию о ТОГС
    /// </summary>
    public class TogsInfo
    {
        /// <summary>
        /// Номер ТОГС
        /// </summary>
        public string Togs { get; set; }

        /// <summary>
        /// Отпечаток сертификата, которым будут подписаны данные по ТОГС
        /// </summary>
        public string CertificateThumb { get; set; }
    }
}
