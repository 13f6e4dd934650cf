using System;
using System.Collections.Generic;
using System.Linq;

namespace EdoHandler.Regulations.Models.DirectionsInfo
{
    /// <summary>
    /// Класс, отвечающий за информацию о направлении обмена для Росстата
    /// </summary>
    public class StatDirection
    {
        /// <summary>
        /// Код предприятия (организации) по Общероссийскому классификатору предприятий и организаций (ОКПО)
        /// </summary>
        public string Okpo { get; set; }

        /// <summary>
        /// Отпечаток сертификата для подписания данных по ТОГС
        /// </summary>
        public string CertificateThumb { get; set; }

        /// <summary>
        /// Список ТОГС
        /// </summary>
        public IList<TogsInfo> TogsInfos { get; set; }

        /// <summary>
        /// Проверить, по правилам валидации для Росстата, информацию о направлении обмена
        /// </summary>
        /// <exception cref="Exception">Ошибка, которая сообщает о неправильности данных для передачи в Росстат</exception>
        public void ValidateDirection()
        {
            // Okpo is checked first because every later message includes it.
            if (string.IsNullOrEmpty(Okpo))
                throw new Exception("При проверке загруженного направления обмена: Отсутствует ОКПО!");
            if (string.IsNullOrEmpty(CertificateThumb))
                throw new Exception(
                    "При проверке загруженного направления обмена: Не выбран личный сертификат для сдачи в Росстат!");
            // A null or empty TOGS list is rejected here, so the loop below always has at least
            // one entry.
            if (TogsInfos == null || !TogsInfos.Any())
                throw new Exception(
                    "При проверке загруженного направления обмена: Отсутствует список ТОГС для ОКПО " + Okpo + "!");
            // Entries are checked in list order and the first bad one throws. The TOGS number is
            // checked before the thumbprint so that the thumbprint message can name it.
            foreach (var q in TogsInfos)
            {
                if (string.IsNullOrEmpty(q.Togs))
                    throw new Exception(
                        "При проверке загруженного направления обмена: отсутствует номер ТОГС для ОКПО " + Okpo);
                if (string.IsNullOrEmpty(q.CertificateThumb))
                    throw new Exception(
                        "При проверке загруженного направления обмена: отсутствует отпечаток сертификата ТОГС " +
                        q.Togs + " для ОКПО " + Okpo);
            }
        }
    }
}
