namespace Db.Interfaces.Entities.MainDb.Directions
{
    /// <summary>
    /// Holds two separate certificate references, the insurer's and the fund unit's, each next to
    /// its own registration number.
    /// </summary>
    public class FssDirection : DirectionBase
    {
        /// <summary>
        /// Регистрационный номер страхователя.
        /// </summary>
        public string Rns { get; set; }

        /// <summary>
        /// Путь к сертификату абонента в общем хранилище.
        /// </summary>
        public string AbonentCertificateThumb { get; set; }

        /// <summary>
        /// Регистрационный номер подразделения ФОМС.
        /// </summary>
        public string FssRegNo { get; set; }

        /// <summary>
        /// Путь к сертификату подразделения ФОМС в общем хранилище.
        /// </summary>
        public string FssCertificateThumb { get; set; }
    }
}
