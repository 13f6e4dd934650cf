/*
 * Resolves and validates the personal signing certificate for a StatDirection route, as the base
 * of the Cyrovel sign and encrypt requests. The constructor casts the route and builds a
 * validator; GetClientCertificate then looks up StatDirection.CertificateThumb in CertStore and
 * runs that validator on the result. Derived classes read StatDirection and CertStore, which are
 * fixed once construction succeeds.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using EdoHandler.Regulations.Models.DirectionsInfo;
using IxdeTro.Interface;
using IxdeTro.Interface.Base;
using IxdeTro.Interface.Data.InternalAbstract;
using IxdeTro.Interface.Models.Validators;

namespace EdoHandler.Regulations.Handlers.UserRequests.Departments.Cyrovel
{
    /// <summary>
    /// Базовый класс для работы с сертификатами Росстата
    /// </summary>
    internal class CyrovelCertificateRequestBase
    {
        protected readonly StatDirection StatDirection;
        protected readonly ITxCertStore CertStore;
        private readonly IX509CertificateTx2Validator _txCertValidator;

        /// <summary>
        /// Shared by both Cyrovel requests. The route must be a StatDirection or construction
        /// throws NotSupportedException. Certificates are read from the current user's personal
        /// store.
        /// </summary>
        public CyrovelCertificateRequestBase(
            DirectionInfo directionInfo,
            IIxdeTro crossCrypto)
        {
            // The cast runs first, so a route of the wrong type fails with NotSupportedException
            // before any validator or store is created.
            StatDirection = CastToStatDirection(directionInfo.ConcreteDirection);
            var txValidatorParams = new CommonValidatorParams
            {
                //Для подписания проверяем наличие приватного ключа
                ValidatePrivateKey = true,
                CheckChain = false,
                CheckCrl = false,
                CheckTimeValidity = true,
                CheckSelfSign = false,
                OnlyGost = true
            };
            // This validator demands a private key, time validity and OnlyGost, while chain,
            // revocation list and self-signature are not checked.
            _txCertValidator = crossCrypto.IxdeTroCertificateOperations.CreateValidator(txValidatorParams);
            CertStore = crossCrypto.IxdeTroCertificateOperations.OpenStore(StoreLocation.CurrentUser, "My");
        }

        protected X509Certificate2Tx GetClientCertificate()
        {
            // An empty thumbprint is rejected outside the try block, so its message reaches the
            // caller unwrapped.
            if (string.IsNullOrEmpty(StatDirection.CertificateThumb))
            {
                throw new Exception("Не установлен личный сертификат для сдачи в Росстат!");
            }

            try
            {
                var cert = CertStore.FindByThumb(StatDirection.CertificateThumb);
                if (!_txCertValidator.TryValidate(cert, out var certErrorMessage))
                {
                    throw new Exception(certErrorMessage);
                }

                return cert;
            }
            catch (Exception e)
            {
                // A lookup or validation failure is rethrown as a new exception that carries the
                // thumbprint and only the original message.
                throw new Exception(
                    $"При поиске сертификата с отпечатком '{StatDirection.CertificateThumb}' в хранилище произошла ошибка: {e.Message}");
            }
        }

        private StatDirection CastToStatDirection(object data)
        {
            if (data is not StatDirection statDirection)
            {
                throw new NotSupportedException(
                    $"Неподдерживаемый тип данных для {typeof(CyrovelSignCertificateRequest)}, ожидался {typeof(StatDirection)}");
            }

            return statDirection;
        }
    }
}
