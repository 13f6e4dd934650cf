/*
 * Resolves the personal signing certificate for an Rpn route from the current user's personal
 * store, using the RpnDirection's thumbprint. The constructor opens the store, casts the route and
 * builds a validator that demands a private key, time validity and OnlyGost. GetCertificate then
 * finds and validates the certificate, wrapping any failure together with the thumbprint.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using EdoHandler.Regulations.Models.DirectionsInfo;
using Microsoft.Extensions.Logging;
using ZalneTro.Abstractions.Handlers.Requests;
using IxdeTro.Interface;
using IxdeTro.Interface.Base;
using IxdeTro.Interface.Data.InternalAbstract;
using IxdeTro.Interface.Models.Validators;

namespace EdoHandler.Regulations.Handlers.UserRequests.Departments.Rpn
{
    internal class RpnSignCertificateRequest : ISignCertificateRequest
    {
        private readonly ITxCertStore _certStore;
        private readonly ILogger<RpnSignCertificateRequest> _logger;
        private readonly IX509CertificateTx2Validator _txCertValidator;
        private readonly RpnDirection _rpnDirection;

        public RpnSignCertificateRequest(
	        ILogger<RpnSignCertificateRequest> logger,
            IIxdeTro crypto,
            DirectionInfo info)
        {
            _logger = logger;
            // The store is opened before the cast, so a route of the wrong type throws
            // NotSupportedException only after the store was opened.
            _certStore = crypto.IxdeTroCertificateOperations.OpenStore(StoreLocation.CurrentUser, "My");
            _rpnDirection = CastRequestObjectToDepartmentDepend(info);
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
            _txCertValidator = crypto.IxdeTroCertificateOperations.CreateValidator(txValidatorParams);
        }

        /// <summary>
        /// Being async, it reports every failure through the returned task rather than from the
        /// call itself.
        /// </summary>
        public async Task<X509Certificate2Tx> GetCertificate()
        {
            // An empty thumbprint, which RpnDirectionInfoGenerator leaves when no direction
            // matched, fails here outside the try block, so its message is not wrapped.
            if (string.IsNullOrEmpty(_rpnDirection.CertificateThumb))
            {
                throw new Exception("Не установлен личный сертификат для сдачи в Росприроднадзор!");
            }

            try
            {
                var cert = _certStore.FindByThumb(_rpnDirection.CertificateThumb);
                if (!_txCertValidator.TryValidate(cert, out var certErrorMessage))
                {
                    throw new Exception(certErrorMessage);
                }

                return cert;
            }
            catch (Exception e)
            {
                // Only the original message is carried into the new exception, together with the
                // thumbprint.
                throw new Exception(
                    $"При поиске сертификата {_rpnDirection.CertificateThumb} в хранилище произошла ошибка: {e.Message}");
            }
        }
        
        private static RpnDirection CastRequestObjectToDepartmentDepend(DirectionInfo info)
        {
	        if (info.ConcreteDirection is not RpnDirection rpnDirection)
	        {
		        throw new NotSupportedException(
			        $"Неподдерживаемый тип данных для {typeof(RpnSignCertificateRequest)}, ожидался {typeof(RpnDirection)}");
	        }

	        return rpnDirection;
        }
    }
}
