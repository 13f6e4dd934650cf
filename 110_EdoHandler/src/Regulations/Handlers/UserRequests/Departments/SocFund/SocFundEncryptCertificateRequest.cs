/*
 * Supplies the certificates used to encrypt a SocFund submission: the client certificate from the
 * base class, and the fund's certificate rebuilt from content stored in the database.
 * GetCertificates returns them in that order and fails as a whole if either cannot be obtained or
 * validated.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Db.Interfaces.MainDb.Repo.Common;
using EdoHandler.Regulations.Models.DirectionsInfo;
using Microsoft.Extensions.Logging;
using ZalneTro.Abstractions.Handlers.Requests;
using ZalneTro.Departments;
using IxdeTro.Interface;
using IxdeTro.Interface.Base;
using IxdeTro.Interface.Data.InternalAbstract;
using IxdeTro.Interface.Models.Validators;

namespace EdoHandler.Regulations.Handlers.UserRequests.Departments.SocFund
{
    internal class SocFundEncryptCertificateRequest : SocFundCertificateRequestBase, IEncryptCertificateRequest
    {
        private readonly IX509CertificateTx2Validator _directionCertValidator;
        private readonly ICertRepo _certsRepo;
        private readonly ILogger<SocFundEncryptCertificateRequest> _logger;
        private readonly IIxdeTroCertificateOperations _ixdeTroCertificateOperations;

        public SocFundEncryptCertificateRequest(IIxdeTro crypto, DirectionInfo directionInfo,
            ICertRepo certsRepo, ILogger<SocFundEncryptCertificateRequest> logger) : base(directionInfo, crypto)
        {
            _certsRepo = certsRepo;
            _logger = logger;
            // The direction certificate is built from public content only, so unlike the client
            // validator this one does not require a private key. Time validity and GOST are still
            // enforced.
            _directionCertValidator = crypto.IxdeTroCertificateOperations.CreateValidator(new CommonValidatorParams
            {
                ValidatePrivateKey = false,
                CheckChain = false,
                CheckCrl = false,
                CheckTimeValidity = true,
                CheckSelfSign = false,
                OnlyGost = true
            });
            _ixdeTroCertificateOperations = crypto.IxdeTroCertificateOperations;
        }

        /// <summary>
        /// Получить сертификаты
        /// </summary>
        public async Task<IEnumerable<X509Certificate2Tx>> GetCertificates()
        {
            // GetClientCertificate runs synchronously before the direction lookup is awaited, so a
            // client certificate error is raised without touching the database.
            var result = new List<X509Certificate2Tx>
            {
                GetClientCertificate(),
                await GetDirectionCertificates()
            };

            return result;
        }

        private async Task<X509Certificate2Tx> GetDirectionCertificates()
        {
            // Requires direction data and a thumbprint. The thumbprint can be empty when
            // GetDirection found no organisation certificates.
            if (SocFundDirection.SocFundDirections == null)
            {
                throw new Exception("НО не задано!");
            }
            var directionCertThumb = SocFundDirection.SocFundDirections.CertificateThumb;
            var socFundNumber = SocFundDirection.SocFundDirections.SocFundNumber;
            if (string.IsNullOrEmpty(directionCertThumb))
            {
                throw new Exception($"Для {socFundNumber} не получен отпечаток сертификата!");
            }

            // The thumbprint is lower-cased before the database lookup. A null certificate built
            // from the content throws with the fund number and thumbprint in the message.
            var directionCert = _ixdeTroCertificateOperations.CreateCertByPublicKey(await _certsRepo.FindContentByThumb(directionCertThumb.ToLower()));
            if (directionCert == null)
            {
                throw new Exception($"Не удалось получить контент сертификата {socFundNumber} с отпечатком {directionCertThumb} из БД!");
            }

            // A validation failure is logged with its details and then becomes a generic
            // exception, so the specific reason appears only in the log.
            if (!_directionCertValidator.TryValidate(directionCert, out var error))
            {
                _logger.LogError(
                    $"При проверке сертификата {socFundNumber} с отпечатком {directionCertThumb} ошибка: {error}. Пропускаем сертификат!");
                throw new Exception("Не удалось найти ни одного сертификата Соцфонда");
            }

            return directionCert;
        }
    }
}
