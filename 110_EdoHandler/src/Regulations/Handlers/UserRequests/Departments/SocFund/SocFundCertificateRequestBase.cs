/*
 * Common base for SocFund certificate requests. At construction it takes the SocFund direction
 * from a DirectionInfo, a validator for the client certificate, and the current user's personal
 * ("My") certificate store. Derived requests call GetClientCertificate to fetch the client
 * certificate by the thumbprint stored in the direction and check it against that validator.
 */
using System;
using EdoHandler.Regulations.Models.DirectionsInfo;
using ZalneTro.Departments;
using IxdeTro.Interface.Base;
using IxdeTro.Interface.Data.InternalAbstract;
using IxdeTro.Interface.Models.Validators;
using System.Security.Cryptography.X509Certificates;
using IxdeTro.Interface;

namespace EdoHandler.Regulations.Handlers.UserRequests.Departments.SocFund
{
    internal class SocFundCertificateRequestBase
    {
        protected readonly SocFundDirectionInfo SocFundDirection;
        protected readonly ITxCertStore CertStore;
        private readonly IX509CertificateTx2Validator _txCertValidator;

        public SocFundCertificateRequestBase(DirectionInfo directionInfo, IIxdeTro crossCrypto)
        {
            // The cast runs first and throws NotSupportedException when ConcreteDirection is null
            // or of any other type. In that case no validator or store is created.
            SocFundDirection = CastToSocFundDirection(directionInfo.ConcreteDirection);
            // The client certificate must carry a private key, be within its validity period and
            // be GOST. Chain, revocation list and self-signature are not checked.
            _txCertValidator = crossCrypto.IxdeTroCertificateOperations.CreateValidator(new CommonValidatorParams
            {
                ValidatePrivateKey = true,
                CheckChain = false,
                CheckCrl = false,
                CheckTimeValidity = true,
                CheckSelfSign = false,
                OnlyGost = true
            });
            CertStore = crossCrypto.IxdeTroCertificateOperations.OpenStore(StoreLocation.CurrentUser,
                "My");
        }

        /// <summary>
        /// Получить сертификат клиента
        /// </summary>
        protected X509Certificate2Tx GetClientCertificate()
        {
            // An empty thumbprint is rejected before the try block, so this message reaches
            // callers unwrapped. Failures inside the try, including a validation error, are
            // rethrown with the thumbprint prefixed to the original message.
            if (string.IsNullOrEmpty(SocFundDirection.ClientCertificateThumb))
            {
                throw new Exception("Не установлен личный сертификат для сдачи в Соцфонд!");
            }

            try
            {
                var clientCert = CertStore.FindByThumb(SocFundDirection.ClientCertificateThumb, null);
                if (!_txCertValidator.TryValidate(clientCert, out var error))
                {
                    throw new Exception(error);
                }
                return clientCert;
            }
            catch (Exception e)
            {
                throw new Exception($"При поиске сертификата с отпечатком '{SocFundDirection.ClientCertificateThumb}' " +
                     $"в хранилище произошла ошибка: {e.Message}");
            }
        }

        private SocFundDirectionInfo CastToSocFundDirection(object? data)
        {
            var result = data as SocFundDirectionInfo;
            if (data is not SocFundDirectionInfo)
            {
                throw new NotSupportedException(
                    $"Неподдерживаемый тип данных для {typeof(SocFundSignCertificateRequest)}, ожидался {typeof(SocFundDirectionInfo)}");
            }

            return result;
        }
    }
}
