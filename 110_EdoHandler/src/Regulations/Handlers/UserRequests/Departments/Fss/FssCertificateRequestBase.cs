/*
 * Picks and checks the sender's own signing certificate for an FSS exchange direction and serves
 * as the shared base for the sign and encrypt certificate requests. The constructor requires the
 * direction's concrete payload to be an FssDirectionInfo, builds a validator and opens the current
 * user's personal certificate store. GetClientCertificate first looks for a thumbprint in a cache
 * shared with FssDirectionInfoGenerator, keyed by box name and RNS. On a miss it picks one from
 * the direction's client thumbprints and caches it. It then loads that certificate from the store
 * and validates it.
 */
using System;
using System.Linq;
using Common.Interfaces.Exceptions;
using EdoHandler.Regulations.Handlers.UserRequests.Departments.Base.Interfaces;
using EdoHandler.Regulations.Models.DirectionsInfo;
using Microsoft.Extensions.Logging;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container.PackageDescription;
using IxdeTro.Interface;
using IxdeTro.Interface.Base;
using IxdeTro.Interface.Data.InternalAbstract;
using IxdeTro.Interface.Models.Validators;

namespace EdoHandler.Regulations.Handlers.UserRequests.Departments.Fss
{
    public abstract class FssCertificateRequestBase
    {
        private readonly ICertificateCacheService<Db.Interfaces.Entities.MainDb.DocFlows.Fss.FssDocFlow> _certificateCacheService;
        private readonly ICertificateChooseService _certificateChooseService;
        private readonly DirectionInfo _directionInfo;
        /// <summary>
        /// Validator for the sender certificate; the sender must hold a usable private key, so
        /// ValidatePrivateKey is on here.
        /// </summary>
        private readonly IX509CertificateTx2Validator _txCertValidator;
        protected readonly ITxCertStore CertStore;
        /// <summary>
        /// Typed view of the direction's concrete payload, set once in the constructor and read by
        /// GetClientCertificate and by derived classes.
        /// </summary>
        protected readonly FssDirectionInfo FssDirection;

        protected FssCertificateRequestBase(
            ICertificateCacheService<Db.Interfaces.Entities.MainDb.DocFlows.Fss.FssDocFlow> certificateCacheService,
            ICertificateChooseService certificateChooseService,
            DirectionInfo directionInfo,
            IIxdeTro crossCrypto)
        {
            _certificateCacheService = certificateCacheService;
            _directionInfo = directionInfo;
            _certificateChooseService = certificateChooseService;

            // Only time validity, GOST algorithms and private-key presence are checked; chain, CRL
            // and self-signature checks are switched off.
            _txCertValidator = crossCrypto.IxdeTroCertificateOperations.CreateValidator(
                new CommonValidatorParams
                {
                    ValidatePrivateKey = true,
                    CheckChain = false,
                    CheckCrl = false,
                    CheckTimeValidity = true,
                    CheckSelfSign = false,
                    OnlyGost = true
                });
            CertStore = crossCrypto.IxdeTroCertificateOperations.OpenStore(System.Security.Cryptography.X509Certificates.StoreLocation.CurrentUser, "My");
            // This assignment runs last, and a non-FSS payload throws NotSupportedException here,
            // so no instance is ever built with a wrong direction type.
            FssDirection = CastToFssDirection(directionInfo.ConcreteDirection);
        }

        protected X509Certificate2Tx GetClientCertificate()
        {
            try
            {
                string? clientCertificateThumb = null;

                var boxName = _directionInfo.OrgInfo.BoxName;
                // The key has the form box name, underscore, RNS; for box "b1" and RNS "123" it is
                // "b1_123". FssDirectionInfoGenerator.StoreCertificateAsync writes the same
                // format, so a thumbprint it seeds is picked up here.
                var redisKey = $"{boxName}_{FssDirection.Rns}";

                if (_certificateCacheService.Thumbprints.ContainsKey(redisKey))
                {
                    clientCertificateThumb = _certificateCacheService.Thumbprints[redisKey];
                }
                else
                {
                    // With no thumbprints the value stays null and the empty check below throws.
                    // Neither that case nor an empty choice from the choose service is written to
                    // the cache.
                    switch (FssDirection.ClientCertificateThumbs.Count)
                    {
                        case 0:
                            break;
                        // A single thumbprint is used directly only when the direction is not for
                        // a representative; a single thumbprint for a representative falls through
                        // to the choose service.
                        case 1 when !_directionInfo.Representative:
                            clientCertificateThumb = FssDirection.ClientCertificateThumbs[0];
                            _certificateCacheService.Thumbprints[redisKey] = clientCertificateThumb;
                            break;
                        default:
                            // Handles two or more thumbprints, or one thumbprint for a
                            // representative; the result is cached only when the service returns a
                            // non-empty value.
                            var sendingThumb = _certificateChooseService.ChooseThumbprint(FssDirection.ClientCertificateThumbs, boxName, FssDirection.Rns);
                            if (!string.IsNullOrEmpty(sendingThumb))
                            {
                                clientCertificateThumb = sendingThumb;
                                _certificateCacheService.Thumbprints[redisKey] = clientCertificateThumb;
                            }

                            break;
                    }
                }

                if (string.IsNullOrEmpty(clientCertificateThumb))
                {
                    throw new Exception("Не удалось найти действительный сертификат отправителя");
                }
                
                
                // The store lookup is by thumbprint alone, so a cached thumbprint whose
                // certificate later fails validation raises an error here.
                var clientCertificate = CertStore.FindByThumb(clientCertificateThumb, null);
                if (!_txCertValidator.TryValidate(clientCertificate, out var errorMessage))
                {
                    throw new Exception(errorMessage);
                }

                return clientCertificate;
            }
            catch (Exception ex)
            {
                // Every failure in this method, including the two throws above, reaches the caller
                // as a new exception. Its message carries the original message after a fixed
                // prefix, and the original exception is not attached.
                throw new Exception($"При поиске сертификата в хранилище произошла ошибка: {ex.Message}");
            }
        }

        private FssDirectionInfo CastToFssDirection(object data)
        {
            if (!(data is FssDirectionInfo fssDirection))
            {
                throw new NotSupportedException($"Неподдерживаемый тип данных для {typeof(FssCertificateRequestBase)}, ожидался {typeof(FssDirectionInfo)}");
            }

            return fssDirection;
        }
    }
}
