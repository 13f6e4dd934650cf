/*
 * Collects the certificates a Cyrovel package is encrypted to: the user's own certificate from the
 * base class first, then the Togs certificates listed in the StatDirection, loaded from the
 * database by thumbprint. Each Togs certificate is checked by a second validator; invalid ones are
 * skipped with a warning, but a missing thumbprint or unreadable content fails the whole call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Db.Interfaces.Common;
using Db.Interfaces.MainDb.Repo.Common;
using EdoHandler.Regulations.Models.DirectionsInfo;
using Microsoft.Extensions.Logging;
using ZalneTro.Abstractions.Handlers.Requests;
using IxdeTro.Interface;
using IxdeTro.Interface.Base;
using IxdeTro.Interface.Data.InternalAbstract;
using IxdeTro.Interface.Models.Validators;

namespace EdoHandler.Regulations.Handlers.UserRequests.Departments.Cyrovel
{
    internal class CyrovelEncryptCertificateRequest :
        CyrovelCertificateRequestBase,
        IEncryptCertificateRequest
    {
        private readonly ICertRepo _certsRepo;
        private readonly ILogger<CyrovelEncryptCertificateRequest> _logger;
        private readonly IIxdeTroCertificateOperations _ixdeTroCertificateOperations;
        
        /// <summary>
        /// Direction certificates are built from stored public-key content, so this validator does
        /// not require a private key; its other checks match the base class's signing validator.
        /// </summary>
        private readonly IX509CertificateTx2Validator _directionCertValidator;

        public CyrovelEncryptCertificateRequest(
            IIxdeTro crypto,
            DirectionInfo directionInfo,
            ICertRepo certsRepo,
            ILogger<CyrovelEncryptCertificateRequest> logger) : base(directionInfo, crypto)
        {
            _certsRepo = certsRepo;
            _logger = logger;
            var txValidatorParams = new CommonValidatorParams
            {
                ValidatePrivateKey = false,
                CheckChain = false,
                CheckCrl = false,
                CheckTimeValidity = true,
                CheckSelfSign = false,
                OnlyGost = true
            };
            _directionCertValidator = crypto.IxdeTroCertificateOperations.CreateValidator(txValidatorParams);
            _ixdeTroCertificateOperations = crypto.IxdeTroCertificateOperations;
        }

        /// <summary>
        /// The own certificate is added first and must pass the signing validator, and its
        /// exception propagates before any database read. Duplicates are removed only among the
        /// direction certificates, not between them and the own one.
        /// </summary>
        public async Task<IEnumerable<X509Certificate2Tx>> GetCertificates()
        {
            //Собственные сертификаты для шифрации - сертификат, 
            //по которому создано НО
            var result = new List<X509Certificate2Tx> {GetClientCertificate()};
            //Получить из БД сертификаты НО
            result.AddRange(await GetDirectionCertificates());
            return result;
        }

        private async Task<IEnumerable<X509Certificate2Tx>> GetDirectionCertificates()
        {
            var certList = new List<X509Certificate2Tx>();
            
            // A null or empty Togs list fails the request outright.
            if (StatDirection.TogsInfos == null || !StatDirection.TogsInfos.Any())
            {
                throw new Exception("Список ТОГС пуст!");
            }
            
            foreach (var togsInfo in StatDirection.TogsInfos)
            {
                // An entry with an empty thumbprint, such as the placeholder added by the package
                // path of CyrovelDirectionInfoGenerator, aborts the whole call rather than being
                // skipped.
                if (string.IsNullOrEmpty(togsInfo.CertificateThumb))
                {
                    throw new Exception($"Для ТОГС {togsInfo.Togs} не получен отпечаток сертификата!");
                }
                // Thumbprints are lowercased before the repository lookup.
                var certContent = await _certsRepo.FindContentByThumb(
                    togsInfo.CertificateThumb.ToLower());

                var certTx = _ixdeTroCertificateOperations.CreateCertByPublicKey(certContent);
                
                if (certTx == null)
                {
                    throw new Exception($"Не удалось получить контент сертификата ТОГС {togsInfo.Togs} " +
                        $"с отпечатком {togsInfo.CertificateThumb} из БД!");
                }
                // A certificate failing the time or OnlyGost checks is only logged; three entries
                // with one expired yield two certificates.
                if (!_directionCertValidator.TryValidate(certTx, out var certErrorMessage))
                {
                    _logger.LogWarning($"При проверке сертификата ТОГС {togsInfo.Togs} " +
                        $"с отпечатком {togsInfo.CertificateThumb} ошибка: {certErrorMessage}. Пропускаем сертификат!");
                }
                else
                {
                    certList.Add(certTx);
                }
            }

            // Distinct removes duplicates by X509Certificate2Tx equality, and the array keeps Any
            // and the return from enumerating Distinct twice.
            var certs = certList.Distinct();
            var enumerable = certs as X509Certificate2Tx[] ?? 
                             certs.ToArray();
            // Throws when validation skipped every Togs certificate.
            if (!enumerable.Any())
            {
                throw new Exception($"Не удалось найти ни одного сертификата ТОГС");
            }

            return enumerable;
        }
    }
}
