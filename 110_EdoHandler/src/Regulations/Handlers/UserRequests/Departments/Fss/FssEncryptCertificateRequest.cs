/*
 * Collects the certificates an outgoing FSS document is encrypted to. The list starts with the
 * sender's own certificate, chosen by the base class, followed by the FSS recipient certificates
 * for the direction's RNS. Recipient entries are filtered by certificate type according to the
 * document flow type, loaded from the certificate repository by lowercased thumbprint, and built
 * from that stored content. Each is then checked with a validator that does not require a private
 * key. Entries that fail validation are skipped with a warning, but the method throws if none
 * remain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Db.Interfaces.Entities.MainDb.Common;
using Db.Interfaces.MainDb.Repo.Common;
using EdoHandler.Regulations.Handlers.UserRequests.Departments.Base.Interfaces;
using EdoHandler.Regulations.Models.DirectionsInfo;
using Microsoft.Extensions.Logging;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Handlers.Requests;
using IxdeTro.Interface;
using IxdeTro.Interface.Base;
using IxdeTro.Interface.Data.InternalAbstract;

namespace EdoHandler.Regulations.Handlers.UserRequests.Departments.Fss
{
    public class FssEncryptCertificateRequest : FssCertificateRequestBase, IEncryptCertificateRequest
    {
        private readonly ICertRepo _certsRepo;
        private readonly ILogger<FssEncryptCertificateRequest> _logger;
        private readonly DepartmentType _department;
        private readonly DocFlowType _docFlowType;
        /// <summary>
        /// Recipient certificates are built from stored content rather than the personal store, so
        /// this validator leaves the private-key check off; the other settings match the sender
        /// validator.
        /// </summary>
        private readonly IX509CertificateTx2Validator _directionCertValidator;
        private readonly IIxdeTroCertificateOperations _ixdeTroCertificateOperations;
        /// <summary>
        /// Document flow types in this array take Eln certificates; every other type takes Base
        /// certificates.
        /// </summary>
        private readonly DocFlowType[] _docFlowTypeWithElnCertType = new [] { ZalneTro.Departments.FSS.DocFlow.DocFlowType.RequestSickLeave, ZalneTro.Departments.FSS.DocFlow.DocFlowType.SickLeave, ZalneTro.Departments.FSS.DocFlow.DocFlowType.ConfirmationOfTheMainEconomicActivity };

        public FssEncryptCertificateRequest(
            ILogger<FssEncryptCertificateRequest> logger,
            ICertificateCacheService<Db.Interfaces.Entities.MainDb.DocFlows.Fss.FssDocFlow> certificateCacheService,
            ICertificateChooseService certificateChooseService,
            IIxdeTro crypto,
            ICertRepo certsRepo,
            DepartmentType department,
            DirectionInfo directionInfo,
            DocFlowType docFlowType
        ) : base(certificateCacheService, certificateChooseService, directionInfo, crypto)
        {
            _logger = logger;
            _department = department;
            _docFlowType = docFlowType;
            _certsRepo = certsRepo;
            _directionCertValidator = crypto.IxdeTroCertificateOperations.CreateValidator(
                new IxdeTro.Interface.Models.Validators.CommonValidatorParams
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

        public async Task<IEnumerable<X509Certificate2Tx>> GetCertificates()
        {
            // The sender certificate is always first. If it cannot be obtained, the exception
            // propagates before any recipient lookup is done.
            List<X509Certificate2Tx> result = new List<X509Certificate2Tx>
            {
                GetClientCertificate()
            };
            
            result.AddRange(await GetDirectionCertificates());
            return result;
        }

        private async Task<IEnumerable<X509Certificate2Tx>> GetDirectionCertificates()
        {
            var certList = new List<X509Certificate2Tx>();
            // A null or empty direction list throws at once. That is what a direction built after
            // a failed lookup in FssDirectionInfoGenerator.GetDirection would carry.
            if (FssDirection.FssDirections == null || !FssDirection.FssDirections.Any())
            {
                throw new Exception($"Список данных пуст для РНС {FssDirection.Rns}!");
            }
            var isEln = _docFlowTypeWithElnCertType.Any(x => x.Equals(_docFlowType));
            foreach (var fssData in FssDirection.FssDirections)
            {
                // Entries of the wrong certificate type are skipped silently. An empty thumbprint
                // or a missing repository record throws, but only for an entry of the matching
                // type.
                if (!CheckCertType(isEln, fssData))
                {
                    continue;
                }
                if (string.IsNullOrEmpty(fssData.CertificateThumb))
                {
                    throw new Exception("Не удалось найти действительный сертификат получателя");
                }
                
                var certByte = await _certsRepo.FindContentByThumb(fssData.CertificateThumb.ToLower());
                if (certByte == null)
                {
                    throw new Exception("Не удалось найти действительный сертификат получателя в БД");
                }
                var key = _ixdeTroCertificateOperations.CreateCertByPublicKey(certByte);
                if (key == null)
                {
                    throw new Exception("Не удалось найти действительный сертификат получателя в БД");
                }
                // A failed validation only drops this certificate, so one expired recipient
                // certificate does not block the others.
                if (!_directionCertValidator.TryValidate(key, out var errMes))
                {
                    _logger.LogWarning($"При проверке сертификата ФСС {FssDirection.Rns} с отпечатком {fssData.CertificateThumb} ошибка: {errMes}. Пропускаем сертификат!");
                    continue;
                }
                certList.Add(key);
            }
            // Duplicates are removed with the default equality of X509Certificate2Tx. An empty
            // result after filtering and validation throws.
            var distinctRes = certList.Distinct().ToArray();
            if (!distinctRes.Any())
            {
                throw new Exception($"Не удалось найти ни одного сертификата РНС {FssDirection.Rns}");
            }
            return distinctRes;
        }

        /// <summary>
        /// With isEln true only Eln entries pass; otherwise only Base entries pass. For example, a
        /// SickLeave flow keeps Eln entries and drops Base ones.
        /// </summary>
        private bool CheckCertType(bool isEln, FssData fssData)
        {
            if (isEln)
            {
                return fssData.CertType == FssCertType.Eln;
            }
            return fssData.CertType == FssCertType.Base;
        }
    }
}
