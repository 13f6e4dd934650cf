/*
 * Holds a SocFund exchange direction and checks it before use. ValidateDirection throws a plain
 * Exception at the first missing piece.
 */
using System;

namespace EdoHandler.Regulations.Models.DirectionsInfo
{
    internal class SocFundDirectionInfo
    {
        public string ClientCertificateThumb { get; set; }
        public string Rns { get; set; }
        public SocFundData SocFundDirections { get; set; }

        /// <summary>
        /// The checks run in a fixed order and stop at the first failure, so only one message is
        /// reported even when several values are missing.
        /// </summary>
        public void ValidateDirection()
        {
            if (string.IsNullOrEmpty(Rns))
                throw new Exception("При проверке загруженного направления обмена: Отсутствует РНС!");

            if (string.IsNullOrEmpty(ClientCertificateThumb))
                throw new Exception("При проверке загруженного направления обмена: Не выбран личный сертификат для сдачи в ПФР/Соцфонд!");

            // This null check must come before the two below, which dereference SocFundDirections.
            if (SocFundDirections == null)
                throw new Exception("При проверке загруженного направления обмена: Отсутствует данные о направлении обмена Соцфонда");

            if (string.IsNullOrEmpty(SocFundDirections.CertificateThumb))
                throw new Exception("При проверке загруженного направления обмена: Отсутствует данные о сертификате Соцфонда");

            if (string.IsNullOrEmpty(SocFundDirections.SocFundNumber))
                throw new Exception("При проверке загруженного направления обмена: Отсутствует данные о номере УПФР (Соцфонда)");
        }
    }
}
