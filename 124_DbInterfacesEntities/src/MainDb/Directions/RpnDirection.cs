namespace Db.Interfaces.Entities.MainDb.Directions
{
    /// <summary>
    /// Like FssDirection, it keeps a separate certificate for each side. RpnPortal, like Source, is
    /// an int whose values come from an enum defined outside this model.
    /// </summary>
    public class RpnDirection : DirectionBase
    {
        /// <summary>
        /// Внутренний идентификатор абонента ЭДО. 
        /// </summary>
        public string AbonentId { get; set; }

        /// <summary>
        /// Путь к сертификату абонента в общем хранилище. 
        /// </summary>
        public string AbonentCertificateThumb { get; set; }

        /// <summary>
        /// Регистрационный номер абонента ЭДО ФНС.
        /// </summary>
        public string RpnId { get; set; }

        /// <summary>
        /// Путь к сертификату абонента ЭДО ФНС в общем хранилище.
        /// </summary>
        public string RpnCertificateThumb { get; set; }

        /// <summary>
        /// id источника из перечисления RPNDirectionMode в TaxBox.
        /// </summary>
        public int RpnPortal { get; set; }
    }
}
