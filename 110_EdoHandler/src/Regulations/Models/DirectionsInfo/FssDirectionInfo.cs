using System.Collections.Generic;
using System.Linq;
using Fss.Exceptions;

namespace EdoHandler.Regulations.Models.DirectionsInfo
{
    /// <summary>
    /// Класс, содержащий информацию о направлении обмена для Соцстраха
    /// </summary>
    public class FssDirectionInfo
    {
        /// <summary>
        /// Перечень личного сертификата клиента
        /// </summary>
        public IList<string> ClientCertificateThumbs { get; set; }

        /// <summary>
        /// РНС (регистрационный номер страхователя)
        /// </summary>
        public string Rns { get; set; }

        /// <summary>
        /// Перечень информации о направлении обмена с соцстрахом
        /// </summary>
        public IList<FssData> FssDirections { get; set; }

        /// <summary>
        /// Проверяет, по правилам валидации для Соцстраха, параметры провайдера
        /// </summary>
        /// <exception cref="FssDirectionException">Ошибка, которая сообщает о неправильности данных для передачи в Соцстрах</exception>
        public void ValidateDirection()
        {
            // Checks run in this order and stop at the first failure, so one call reports only one
            // problem.
            if (string.IsNullOrEmpty(Rns))
                throw new FssDirectionException("При проверке загруженного направления обмена: Отсутствует РНС!");

            // A null list, an empty list and a list holding any null or empty thumbprint all raise
            // this same error.
            if (ClientCertificateThumbs == null || !ClientCertificateThumbs.Any() || ClientCertificateThumbs.Any(string.IsNullOrEmpty))
                throw new FssDirectionException("При проверке загруженного направления обмена: Список сертификатов клиента пуст!");

            if (FssDirections == null || !FssDirections.Any())
                throw new FssDirectionException("При проверке загруженного направления обмена: Ошибка загрузки!");

            // Every entry needs a thumbprint. Rns was checked first, so this message always names
            // a value.
            if (FssDirections.Any(fssData => string.IsNullOrEmpty(fssData.CertificateThumb)))
                throw new FssDirectionException(
                    $"При проверке загруженного направления обмена: не установлен сертификат соцстраха для РНС {Rns}!");
        }
    }

}
