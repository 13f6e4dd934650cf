using System;

namespace EdoHandler.Regulations.Models.DirectionsInfo
{
    /// <summary>
    /// Класс, содержащий информацию о направлении обмена для РПН
    /// </summary>
    public class RpnDirection
    {
        /// <summary>
        /// Идентификатор провайдера, с которым осуществляется обмен
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Отпечаток сертификата для подписи отчетов, сданных в РПН
        /// </summary>
        public string CertificateThumb { get; set; }

        /// <summary>
        /// Проверить, по правилам валидации для РПН, параметры направления
        /// </summary>
        /// <exception cref="Exception">Ошибка, которая сообщает о неправильности данных для передачи в РПН</exception>
        public void ValidateDirection()
        {
            // Null and empty strings both count as missing. The identifier is checked first, so a
            // direction missing both values reports only the identifier. Errors are plain
            // Exception.
            if (string.IsNullOrEmpty(Id))
                throw new Exception(
                    "При проверке загруженного направления обмена: Отсутствует идентификатор абонента!");
            if (string.IsNullOrEmpty(CertificateThumb))
                throw new Exception(
                    "При проверке загруженного направления обмена: Отсутствует отпечаток сертификата абонента!");
        }
    }
}
