/*
 * Builds the DirectionInfo for the FSS department from either a main-document dictionary or a
 * transport package. Both paths load the box and fill its shared data, work out the RNS, then
 * query the active exchange directions for that box and RNS. For an outgoing package that is not
 * the first transaction, the RNS can be taken from the parent document flow. In that case
 * StoreCertificateAsync also seeds the shared thumbprint cache with the certificate that signed
 * the parent's main document, which GetClientCertificate in FssCertificateRequestBase reads later.
 * The certificate store and validator here use the same settings as that base class.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Db.Interfaces.MainDb.Base;
using Db.Interfaces.MainDb.Repo.Common;
using Db.Interfaces.MainDb.Repo.Directions;
using EdoHandler.Regulations.Handlers.UserRequests.Departments.Base.Interfaces;
using EdoHandler.Regulations.Interfaces.Handlers.UserRequests;
using EdoHandler.Regulations.Models.DirectionsInfo;
using Microsoft.Extensions.Logging;
using MK.ResultAdapter;
using MK.ResultAdapter.Const;
using OnlineMK.Models.Out.Dict;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container.PackageDescription;
using ZalneTro.Abstractions.Extensions.Regulations;
using IxdeTro.Interface;
using IxdeTro.Interface.Base;

namespace EdoHandler.Regulations.Handlers.UserRequests.Departments.Fss
{
    internal class FssDirectionInfoGenerator : DirectionInfoGeneratorBase, IDirectionInfoGenerator
    {
        private readonly IDirectionsFssRepo _directionRepo;
        private readonly ILogger<FssDirectionInfoGenerator> _logger;
        private readonly IDocFlowsRepo<Db.Interfaces.Entities.MainDb.DocFlows.Fss.FssDocFlow> _docFlowsRepo;
        private readonly ITransactionsRepo<Db.Interfaces.Entities.MainDb.DocFlows.Fss.FssDocFlow, Db.Interfaces.Entities.MainDb.DocFlows.Fss.FssTransInfo> _transRepo;
        private readonly ITxCertStore _certStore;
        private readonly IX509CertificateTx2Validator _txCertValidator;
        private readonly ICertificateCacheService<Db.Interfaces.Entities.MainDb.DocFlows.Fss.FssDocFlow> _certificateCacheService;

        public DepartmentType SupportDepartmentType => ZalneTro.Departments.DepartmentType.Fss;

        public FssDirectionInfoGenerator(IBoxesRepo boxesRepo,
                                   IDirectionsFssRepo directionRepo,
                                   ILogger<FssDirectionInfoGenerator> logger,
                                   IDocFlowsRepo<Db.Interfaces.Entities.MainDb.DocFlows.Fss.FssDocFlow> docFlowsRepo,
                                   ITransactionsRepo<Db.Interfaces.Entities.MainDb.DocFlows.Fss.FssDocFlow, Db.Interfaces.Entities.MainDb.DocFlows.Fss.FssTransInfo> transRepo,
                                   IIxdeTro crossCrypto,
                                   ICertificateCacheService<Db.Interfaces.Entities.MainDb.DocFlows.Fss.FssDocFlow> certificateCacheService
            ) : base(boxesRepo)
        {
            _directionRepo = directionRepo;
            _logger = logger;
            _docFlowsRepo = docFlowsRepo;
            _transRepo = transRepo;
            _certificateCacheService = certificateCacheService;

            _certStore = crossCrypto.IxdeTroCertificateOperations.OpenStore(System.Security.Cryptography.X509Certificates.StoreLocation.CurrentUser, "My");
            _txCertValidator = crossCrypto.IxdeTroCertificateOperations.CreateValidator(
                new IxdeTro.Interface.Models.Validators.CommonValidatorParams
                {
                    ValidatePrivateKey = true,
                    CheckChain = false,
                    CheckCrl = false,
                    CheckTimeValidity = true,
                    CheckSelfSign = false,
                    OnlyGost = true
                });
        }

        /// <summary>
        /// Takes the RNS from the additional-number flag first and falls back to the plain RNS
        /// flag; if both are empty it throws. The built direction is validated before it is
        /// returned.
        /// </summary>
        public async Task<DirectionInfo> GenerateDirectionAsync(string boxName, Dictionary mainDocDictionary)
        {
            var box = await GetBoxByName(boxName);
            DirectionInfo directionInfo = new DirectionInfo { MonitorEmail = box.FssEmail };
            FillAdditionalData(directionInfo, box);

            var rns = mainDocDictionary.FirstOrDefaultTx(MkFlagsConst.FcRnsDopNum);
            if (string.IsNullOrEmpty(rns))
            {
                rns = mainDocDictionary.FirstOrDefaultTx(MkFlagsConst.FcRns);
            }

            if (string.IsNullOrEmpty(rns))
            {
                throw new Exception("Отсутствует значение РНС");
            }

            var directionServiceFss = await GetDirection(box, rns);
            directionServiceFss.ValidateDirection();
            directionInfo.ConcreteDirection = directionServiceFss;

            return directionInfo;
        }

        /// <summary>
        /// Takes the RNS from the abonent subject Id as its last dot-separated segment. For
        /// example, "a.b.12345" gives "12345". This overload does not call ValidateDirection on the
        /// result.
        /// </summary>
        public async Task<DirectionInfo> GenerateDirectionAsync(string boxName, IPackage package)
        {
            var box = await GetBoxByName(boxName);
            DirectionInfo directionInfo = new DirectionInfo { MonitorEmail = box.FssEmail };
            FillAdditionalData(directionInfo, box);

            var rns = GetAbonentSubject(package).Id.Split('.').Last();

            // Only outgoing packages whose transaction code is not 1 go through the parent
            // document flow lookup; other packages keep the RNS from the subject Id.
            if (package.TransactionType.GetCode() != 1 &&
                package.DocFlowType.IsOut)
            {
                // The parent is found by the package's document flow Id within the same box; if
                // none matches, the method throws.
                var inDocFlow = await _docFlowsRepo.GetFirstWhereAsync(q => q.DocFlowId == package.DocFlowId && q.BoxName == boxName);
                if (inDocFlow == null)
                {
                    throw new Exception($"В БД не найдено родительского ЭДО с идентификатором {package.DocFlowId}");
                }

                // The parent's RNS wins when it is non-empty and differs ignoring case. An empty
                // parent RNS keeps the package value.
                if (!string.IsNullOrEmpty(inDocFlow.Rns) && 
                    !inDocFlow.Rns.Equals(rns, StringComparison.InvariantCultureIgnoreCase))
                {
                    rns = inDocFlow.Rns;
                }

                if (package.DocFlowType.IsOut)
                {
                    try
                    {
                        // Failures in seeding the cache are logged as warnings and do not stop
                        // direction building; this includes the null transaction case noted in
                        // StoreCertificateAsync.
                        await StoreCertificateAsync(inDocFlow);
                    }
                    catch (Exception e)
                    {
                        _logger.LogWarning(e, "При поиске сертификата от первички - произошла ошибка. Не считаем это критичным!");
                    }
                }
            }

            if (string.IsNullOrEmpty(rns))
            {
                throw new Exception($"В транспортном контейнере отсутствует значение номера РНС");
            }

            directionInfo.ConcreteDirection = await GetDirection(box, rns);
            return directionInfo;
        }
        
        /// <summary>
        /// Caches the thumbprint of the first signature on the parent flow's main document under
        /// the same box name and RNS key used by GetClientCertificate. It returns without caching
        /// when there is no signature, the thumbprint is empty, or the certificate fails
        /// validation.
        /// </summary>
        private async Task StoreCertificateAsync(Db.Interfaces.Entities.MainDb.DocFlows.Fss.FssDocFlow fssDocFlow)
        {
            // The result is only null-forgiven, not checked. If no transaction with code 1 exists,
            // reading transInfo.Id throws, and the caller logs that as a warning.
            var transInfo = (await _transRepo.GetFirstWhereAsync(x => x.DocFlowId == fssDocFlow.Id &&
                                                                 x.TransCode == 1))!;

            var mainDoc = await Db.Common.Helpers.Transactions.GetMainDocument(_transRepo, transInfo.Id);
            
            if(!mainDoc.SignInfos.Any())
            {
                return;
            }

            var thumbprint = mainDoc.SignInfos.FirstOrDefault()?.CertThumb;
            if (string.IsNullOrEmpty(thumbprint))
            {
                return;
            }
                
            var certSender = _certStore.FindByThumb(thumbprint, null);
            if (!_txCertValidator.TryValidate(certSender, out var errorMessage))
            {
                _logger.LogWarning("Валидация сертификата прошла с ошибкой: " + errorMessage);
                return;
            }

            var boxName = fssDocFlow.BoxName;
            // For box "b1" and RNS "123" the key is "b1_123". An entry already present under that
            // key is overwritten.
            var redisKey = boxName + "_" + fssDocFlow.Rns;
            _certificateCacheService.Thumbprints[redisKey] = thumbprint;
        }

        /// <summary>
        /// Throws when the direction's payload is not an FssDirectionInfo; otherwise it defers to
        /// that object's own ValidateDirection.
        /// </summary>
        public void ValidateDirection(DirectionInfo directionInfo)
        {
            var directionServiceFss = directionInfo.ConcreteDirection as FssDirectionInfo;
            if (directionServiceFss == null)
            {
                throw new Exception($"В сервис FssDirectionInfoGenerator передан неверный тип НО!");
            }

            directionServiceFss.ValidateDirection();
        }

        /// <summary>
        /// Returns an FssDirectionInfo that always carries the RNS. Any failure, including the
        /// throw for no active directions, is logged inside this method. In that case the result
        /// comes back with only the RNS set, so FssDirections and ClientCertificateThumbs keep
        /// whatever FssDirectionInfo initialises them to.
        /// </summary>
        private async Task<FssDirectionInfo> GetDirection(Db.Interfaces.Entities.MainDb.Common.Boxes box, string rns)
        {
            FssDirectionInfo result = new FssDirectionInfo { Rns = rns };

            try
            {
                var directions = await _directionRepo.GetActualDirections(box.Id, rns);
                if (!directions.Any())
                {
                    throw new Exception($"Отсутствует активное направление обмена с box {box.Id}, РНС {rns}");
                }

                // Client thumbprints are loaded for the whole box, not filtered by RNS.
                result.ClientCertificateThumbs = await _directionRepo.GetThumbprints(box.Id);
                // Each active direction becomes one FssData entry. A registration number equal to
                // "eln", ignoring case, marks it as Eln; any other value, including null, marks it
                // as Base.
                result.FssDirections = directions
                    .Select(x => new FssData
                    {
                        CertificateThumb = x.FssCertificateThumb!,
                        CertType = string.Equals(x.FssRegNo, "eln", StringComparison.InvariantCultureIgnoreCase)
                            ? FssCertType.Eln
                            : FssCertType.Base
                    }).ToList();
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Поиск направления обмена");
            }

            return result;
        }
    }
}
