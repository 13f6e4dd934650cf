namespace EdoHandler.Regulations.Models.DirectionsInfo
{
    /// <summary>
    /// класс, содержащий информацию, необходиму для работы с Соцстрахом
    /// </summary>
    public class FssData
    {
        /// <summary>
        /// Тип шифрования
        /// </summary>
        public FssCertType CertType { get; set; }

        /// <summary>
        /// Отпечаток сертификата
        /// </summary>
        public string CertificateThumb { get; set; }
    }

}
