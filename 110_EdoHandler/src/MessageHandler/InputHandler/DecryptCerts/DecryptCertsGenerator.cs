/*
 * Collects the client certificates used to decrypt FSS containers for a few FSS doc flow types.
 * The thumbprints come from the FSS direction info. Each one is looked up in the current user's
 * "My" store, checked by a GOST-only validator that also checks the private key, and kept only if
 * it passes. Null stands for "use no custom certificates": other departments, other doc flow
 * types, a wrong direction type and an empty result all return null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EdoHandler.Regulations.Models.DirectionsInfo;
using Microsoft.Extensions.Logging;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Extensions.Regulations;
using IxdeTro.Interface;
using IxdeTro.Interface.Base;
using IxdeTro.Interface.Data.InternalAbstract;
using IxdeTro.Interface.Models.Validators;

namespace EdoHandler.MessageHandler.InputHandler.DecryptCerts
{
    internal class DecryptCertsGenerator : IDecryptCertsGenerator
    {
        private readonly IIxdeTro _crypto;
        private readonly ILogger<DecryptCertsGenerator> _logger;

        public DecryptCertsGenerator(IIxdeTro crypto, ILogger<DecryptCertsGenerator> logger)
        {
            _crypto = crypto;
            _logger = logger;
        }
        
        public IList<X509Certificate2Tx> CreateListFromDirection(DirectionInfo direction,
            DocFlowType docFlowType)
        {
            var departmentType = docFlowType.GetDepartmentType();

            if (departmentType == ZalneTro.Departments.DepartmentType.Fss)
                return CreateForFss(direction.ConcreteDirection, docFlowType);

            _logger.LogInformation($"Для департамента {departmentType.Name} не поддерживается расшифровка на кастомных сертификатах");
            // Null here means the caller decrypts without custom certificates.
            return null;
        }

        private IList<X509Certificate2Tx> CreateForFss(object concreteDirection, DocFlowType docFlowType)
        {
            // Only RequestSickLeave, SickLeave and ConfirmationOfTheMainEconomicActivity use
            // client certificates.
            if (docFlowType != ZalneTro.Departments.FSS.DocFlow.DocFlowType.RequestSickLeave &&
                docFlowType != ZalneTro.Departments.FSS.DocFlow.DocFlowType.SickLeave &&
                docFlowType != ZalneTro.Departments.FSS.DocFlow.DocFlowType.ConfirmationOfTheMainEconomicActivity)
            {
                _logger.LogInformation("Пропускаем поиск сертификатов, т.к. не подходит для этого тип ЭДО");
                return null;
            }

            // The direction's concrete payload must be FSS-specific, since that is what carries
            // the RNS and the thumbprint list.
            if (!(concreteDirection is FssDirectionInfo fssDirection))
            {
                _logger.LogError("Пришли в ФСС, а тип НО не ФСС");
                return null;
            }

            _logger.LogInformation($"Ищем сертификаты клиента для расшифровки ФСС по РНС {fssDirection.Rns}");

            var allCerts = new List<X509Certificate2Tx>();
            // The store and the validator are created once and reused for every thumbprint.
            var store = _crypto.IxdeTroCertificateOperations.OpenStore(
                System.Security.Cryptography.X509Certificates.StoreLocation.CurrentUser, "My");
            var validator = _crypto.IxdeTroCertificateOperations.CreateValidator(new CommonValidatorParams
            {
                OnlyGost = true, ValidatePrivateKey = true
            });
            // Any exception is logged and swallowed, so certificates accepted before the failure
            // are still returned.
            try
            {
                foreach (var thumb in fssDirection.ClientCertificateThumbs)
                {
                    var allowedCert = store.FindByThumb(thumb, null);
                    // A missing or invalid certificate is logged and skipped, so one bad
                    // thumbprint does not block the rest.
                    if (allowedCert is null)
                    {
                        _logger.LogError($"В хранилище не найден сертификат с отпечатком {thumb}");
                        continue;
                    }

                    if (!validator.TryValidate(allowedCert, out var err))
                    {
                        _logger.LogError($"Пропускаем сертификат {thumb} из-зи ошибки проверки {err}");
                        continue;
                    }

                    allCerts.Add(allowedCert);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, $"При поиске сертификатов для расшифровки ошибка");
            }

            // An empty list becomes null, so "nothing usable found" looks the same to the caller
            // as "not applicable".
            return !allCerts.Any() ? null : allCerts;
        }
    }
}
