/*
 * Identifies the sender of an electronic power of attorney. The XML is parsed with the v72 format
 * provider, candidate rules pairing an INN and KPP with a responsible person are built, and each
 * rule's boxes are checked in turn. A box qualifies when it has a direction to the document's tax
 * office code and holds a validated personal certificate whose owner name and INN match the rule.
 * The first qualifying box is returned; otherwise a SenderNotFoundException is thrown.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using Db.Interfaces.Entities.DoverDb;
using Db.Interfaces.MainDb.Repo.Common;
using Db.Interfaces.MainDb.Repo.Directions;
using Microsoft.Extensions.Logging;
using PoA.Interface.Models;
using PoA.Interface.StorageAdapter;
using SenderIdentification.Interfaces;
using SenderIdentification.Interfaces.Exceptions;
using SenderIdentification.Interfaces.Models;
using SenderIdentification.Models;
using IxdeTro.Interface;
using IxdeTro.Interface.Base;
using IxdeTro.Interface.Data.InternalAbstract;
using IxdeTro.Interface.Models.Validators;

namespace SenderIdentification
{
    public class SenderIdentification : ISenderIdentificationService
    {
        private readonly ILogger<SenderIdentification>  _logger;
        private readonly IFormatProviderBase            _formatProvider;
        private readonly IBoxesRepo                     _boxesRepo;
        private readonly IDirectionsFnsRepo             _directionsFnsRepo;
        private readonly IPrivateCertsRepo              _privateCertsRepo;
        private readonly IIxdeTro                 _crossCrypto;

        public SenderIdentification(ILogger<SenderIdentification>   logger,
                                    IIxdeTro                  crossCrypto,
                                    IPrivateCertsRepo               privateCertsRepo,
                                    IDirectionsFnsRepo              directionsFnsRepo, 
                                    IBoxesRepo                      boxesRepo, 
                                    IFormatProviderFactory formatProviderFactory)
        {
            _logger             = logger;
            _crossCrypto        = crossCrypto;
            _privateCertsRepo   = privateCertsRepo;
            _directionsFnsRepo  = directionsFnsRepo;
            _boxesRepo          = boxesRepo;
            // The provider is loaded once and reused for every document, so only the v72 format is
            // parsed.
            _formatProvider     = formatProviderFactory.LoadProvider(PoA.Common.BaseTypes.Enums.FormatVersion.v72); 
        }

        /// <summary>
        /// Returns at the first match, so rule order and box order decide which sender wins when
        /// several qualify.
        /// </summary>
        public async Task<IInfoForSend> IdentifySenderByPoA(ElectronPoA electronPoa)
        {
            if (electronPoa is null) 
                throw new ArgumentException(nameof(electronPoa));

            IPoADocInfo         model               = _formatProvider.GetDocInfoFromFormat(electronPoa.FileXml);
            // Rules come ordered: sender with KPP, sender without KPP, then, if INNs differ,
            // recipient with and without KPP.
            IEnumerable<FindSenderRule> senderRules = GetFindSenderRulesFromPoa(model);

            foreach (FindSenderRule rule in senderRules)
            {
                List<string> allBoxesFromRule = await _boxesRepo.SelectAllBoxNamesByInnAndKpp(rule.Inn, rule.Kpp);

                // A null or empty box list skips the rule instead of failing.
                if (allBoxesFromRule != null && allBoxesFromRule.Count > 0)
                {
                    _logger.LogTrace($"По правилам {rule} удалось найти ящики: {allBoxesFromRule}");

                    foreach (var box in allBoxesFromRule)
                    {
                        // Boxes without a direction to the document's tax office code are skipped
                        // before any certificate lookup.
                        if (await _directionsFnsRepo.DirectionExistForBox(box, model.CodeIFns))
                        {
                            _logger.LogTrace($"Для ящика {box} существует НО ФНС {model.CodeIFns}");

                            var personalCertsFromBox = await _privateCertsRepo.GetPersonalCertThumbsFromBox(box);
                            var personFromRule       = rule.Person.GetFullName();

                            // The certificate check runs only when the box has personal
                            // thumbprints, and it needs both the full name and the INN to match.
                            if (personalCertsFromBox != null && 
                                personalCertsFromBox.Count > 0 && 
                                AnyCertsByFilter(personalCertsFromBox, certInfo => EqualsCertByOwner(certInfo, personFromRule, rule.Inn)))
                            {
                                _logger.LogTrace("Ящик отправителя и подписант обнаружены!");

                                // NeedIncludeOnDov compares the document's two INNs, not the rule
                                // that matched, so it is false whenever sender and recipient share
                                // an INN.
                                return new InfoForSend(boxName : box, person: rule.Person)
                                       {
                                           NeedIncludeOnDov = model.From.OrgInn != model.To.OrgInn
                                       };
                            }
                        }
                    }
                }
            }

            throw new SenderNotFoundException($"Для документа {electronPoa.Id} не удалось определить отправителя!");
        }

        /// <summary>
        /// Example: surname Ivanov and given name Petr give "Ivanov Petr", which matches "IVANOV
        /// PETR" ignoring case but not a longer string with a patronymic.
        /// </summary>
        private static bool EqualsCertByOwner(X509Certificate2Tx cert, string owner, string inn)
        {
            return (cert.Surname + " " + cert.GivenName).Equals(owner, StringComparison.InvariantCultureIgnoreCase) && 
                    cert.Inn == inn;
        }

        /// <summary>
        /// Uses the current user's "My" store and a validator that requires a private key, a
        /// current validity period and GOST algorithms, skipping chain, revocation and
        /// self-signature checks.
        /// </summary>
        private bool AnyCertsByFilter(IEnumerable<string> thumbs, Func<X509Certificate2Tx, bool> certificateFilter)
        {
            ITxCertStore store = _crossCrypto.IxdeTroCertificateOperations.OpenStore(StoreLocation.CurrentUser, "My");
            IX509CertificateTx2Validator validator = _crossCrypto.IxdeTroCertificateOperations.CreateValidator(
                new CommonValidatorParams
                {
                    ValidatePrivateKey = true,
                    CheckChain = false,
                    CheckCrl = false,
                    CheckTimeValidity = true,
                    CheckSelfSign = false,
                    OnlyGost = true
                }
            );

            foreach (string thumb in thumbs)
            {
                // A lookup that throws is logged at trace level and the next thumbprint is tried.
                try
                {
                    using X509Certificate2Tx x509Certificate2Tx = store.FindByThumb(thumb, validator); 

                    // A null result means nothing usable was found for this thumbprint; each found
                    // certificate is disposed when its iteration ends.
                    if (x509Certificate2Tx != null && certificateFilter(x509Certificate2Tx))
                        return true;
                }
                catch (Exception e)
                {
                    _logger.LogTrace(e, $"По отпечатку {thumb} не найдено ни одного сертификата!");
                }
            }
            
            return false;
        }

        /// <summary>
        /// Each organisation gets a rule with its KPP followed by one with an empty KPP.
        /// </summary>
        private IEnumerable<FindSenderRule> GetFindSenderRulesFromPoa(IPoADocInfo poaDocInfo)
        {
            var rules = new List<FindSenderRule>
            {
                new FindSenderRule
                {
                    Inn    = poaDocInfo.From.OrgInn,
                    Kpp    = poaDocInfo.From.OrgKpp,
                    Person = poaDocInfo.From.ResponsiblePerson
                },
                new FindSenderRule
                {
                    Inn    = poaDocInfo.From.OrgInn,
                    Kpp    = string.Empty,
                    Person = poaDocInfo.From.ResponsiblePerson
                },
            };

            // Recipient rules are added only when its INN differs, so the list holds two rules or
            // four.
            if (poaDocInfo.From.OrgInn != poaDocInfo.To.OrgInn)
            {
                rules.AddRange(new List<FindSenderRule>
                {
                    new FindSenderRule
                    {
                        Inn    = poaDocInfo.To.OrgInn,
                        Kpp    = poaDocInfo.To.OrgKpp,
                        Person = poaDocInfo.To.ResponsiblePerson
                    },
                    new FindSenderRule
                    {
                        Inn    = poaDocInfo.To.OrgInn,
                        Kpp    = string.Empty,
                        Person = poaDocInfo.To.ResponsiblePerson
                    },
                });
            }

            return rules;
        }
    }
}
