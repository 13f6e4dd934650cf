/*
 * Builds the DirectionInfo for a Cyrovel route, either from values in a report's main-document
 * dictionary or from a transport package. Both paths load the box, copy its StatEmail and
 * additional data, pick an Okpo and Togs pair and hand it to GetDirection, which checks the box's
 * open directions for that pair and collects the Togs certificates into a StatDirection. The
 * dictionary path validates the result and can retry with a representative Okpo; the package path
 * can take Togs from a stored parent document flow and seeds a placeholder Togs entry when no
 * certificates were found.
 */
using Db.Interfaces.Common;
using Db.Interfaces.Entities.MainDb.Common;
using Db.Interfaces.Entities.MainDb.DocFlows.Cyrovel;
using Db.Interfaces.MainDb.Base;
using Db.Interfaces.MainDb.Repo.Common;
using Db.Interfaces.MainDb.Repo.Directions;
using EdoHandler.Regulations.Interfaces.Handlers.UserRequests;
using EdoHandler.Regulations.Models.DirectionsInfo;
using Microsoft.Extensions.Logging;
using MK.ResultAdapter;
using MK.ResultAdapter.Const;
using OnlineMK.Models.Out.Dict;
using System;
using System.Linq;
using System.Threading.Tasks;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container.PackageDescription;
using ZalneTro.Abstractions.Extensions.Regulations;

namespace EdoHandler.Regulations.Handlers.UserRequests.Departments.Cyrovel
{
    internal class CyrovelDirectionInfoGenerator :
        DirectionInfoGeneratorBase,
        IDirectionInfoGenerator
    {
        /// <summary>
        /// Queried in GetDirection together with this department's type code, so only directions of
        /// that type match.
        /// </summary>
        private readonly IDirectionsPfrRepo _directionsPfrRepo;
        private readonly IOrgCertRepo _orgCertRepo;
        private readonly ILogger<CyrovelDirectionInfoGenerator> _logger;
        /// <summary>
        /// Read only to find the parent flow of outgoing packages whose transaction type code is
        /// not 1.
        /// </summary>
        private readonly IDocFlowsRepo<CyrovelDocFlow> _cyrovelDocFlowsRepo;

        public DepartmentType SupportDepartmentType => ZalneTro.Departments.DepartmentType.Cyrovel;

        public CyrovelDirectionInfoGenerator(
            IBoxesRepo boxesRepo,
            IDirectionsPfrRepo directionsPfrRepo,
            IOrgCertRepo orgCertRepo,
            ILogger<CyrovelDirectionInfoGenerator> logger,
            IDocFlowsRepo<CyrovelDocFlow> cyrovelDocFlowsRepo) : base(boxesRepo)
        {
            _directionsPfrRepo = directionsPfrRepo;
            _orgCertRepo = orgCertRepo;
            _logger = logger;
            _cyrovelDocFlowsRepo = cyrovelDocFlowsRepo;
        }

        public async Task<DirectionInfo> GenerateDirectionAsync(string boxName, Dictionary mainDocDictionary)
        {
            var box = await GetBoxByName(boxName);
            var direction = new DirectionInfo
            {
                MonitorEmail = box.StatEmail,
            };
            
            FillAdditionalData(direction, box);
            
            // Togs and Okpo must be non-empty, or the method throws before any direction lookup.
            var togs = mainDocDictionary.FirstOrDefaultTx(MkFlagsConst.Togs);
            var okpo = mainDocDictionary.FirstOrDefaultTx(MkFlagsConst.Okpo);
            //Значение Представителя, необязательно
            var represOkpo = mainDocDictionary.FirstOrDefaultTx(MkFlagsConst.RepresentativeOkpo);
            if (string.IsNullOrEmpty(togs))
            {
                throw new Exception("Отсутствует значение ТОГС");
            }

            if (string.IsNullOrEmpty(okpo))
            {
                throw new Exception("Отсутствует значение ОКПО");
            }
            
            //Если значения ТОГС и ОКПО предоставлены, то ищем НО по ним
            var statDirection = await GetDirection(box, okpo, togs);
            try
            {
                // GetDirection logs its own lookup failures instead of throwing, so a missing
                // direction or certificate only shows up if the returned StatDirection fails this
                // validation.
                statDirection.ValidateDirection();
            }
            catch (Exception e)
            {
                //Находим значения для информационного сообщения
                _logger.LogWarning(e, $"При поиске НО с ОКПО: {okpo}");
                
                if (!string.IsNullOrEmpty(represOkpo))
                {
                    _logger.LogInformation($"Будем искать НО с ОКПО {represOkpo}");
                    
                    // The retry keeps the same Togs; if this second StatDirection also fails
                    // validation, that exception propagates and the first one stays only in the
                    // log.
                    statDirection = await GetDirection(box, represOkpo, togs);
                    statDirection.ValidateDirection();
                }
                else
                {
                    //Просто пробросим ошибку
                    throw;
                }
            }
            
            direction.ConcreteDirection = statDirection;
            return direction;
        }

        public async Task<DirectionInfo> GenerateDirectionAsync(string boxName, IPackage package)
        {
            var box = await GetBoxByName(boxName);
            var direction = new DirectionInfo
            {
                MonitorEmail = box.StatEmail,
            };
            
            FillAdditionalData(direction, box);
            
            //Здесь идентификатор Росстата находится последним в точках: %соц.ролей из TGSABONENT/String
            var okpo = GetAbonentSubject(package).Id.Split('.').Last();
            // Togs is the receiver subject's whole id, while Okpo above keeps only the last
            // dot-separated segment of the abonent id: 'a.b.123' gives '123', and an id ending in
            // a dot gives an empty Okpo that the check below rejects.
            var togs = GetReceiverSubject(package).Id;
            CyrovelDocFlow? parentDocFlow = null;
            // Only outgoing packages whose transaction type code is not 1 consult the parent flow;
            // any other package uses the Togs from the container as is.
            if (package.TransactionType.GetCode() != 1
                && package.DocFlowType.IsOut)
            {
                //Ищем родительский документопоток, поиск достаточно выполнить только
                //по идентификатору документооборота
                //У одного и того же документопотока могут применяться разные коды департаментов
                //в одном случае ЦА, в другом ТОРГС0021
                //Так как мы сохраняем код департамента ТОЛЬКО в родительском 
                //документообороте, то будем брать его оттуда
                parentDocFlow = await _cyrovelDocFlowsRepo.GetFirstWhereAsync(q =>
                    q.DocFlowId == package.DocFlowId
                    && q.BoxName == boxName);
	            // A missing parent flow is fatal for these packages, even when the container
	            // already supplies a Togs.
	            if (parentDocFlow == null)
                {
                    throw new Exception("В БД не найдено родительского ЭДО с идентификатором " +
                        package.DocFlowId);
                }
                //Если код департамента в родительском документообороте (который сохраняли 
                //еще при ПОЛУЧЕНИИ документа)
                //ОТЛИЧАЕТСЯ от того, который
                //мы получили из транспортного контейнера, берем код из документооборота
                if (!string.IsNullOrEmpty(parentDocFlow.DepartmentCode)
                    && !parentDocFlow.DepartmentCode.Equals(togs, 
                    StringComparison.InvariantCultureIgnoreCase))
                {
                    // Equals returns false for a null or empty Togs, so a stored code also fills
                    // in a Togs the container left empty; a container value 'T1' with stored 't1'
                    // stays 'T1', while stored 'T2' replaces it.
                    togs = parentDocFlow.DepartmentCode;
                }
            }
            
            // These checks run after the parent lookup, so for the packages above an empty
            // container Togs only fails when the parent flow has no code either.
            if (string.IsNullOrEmpty(togs))
            {
                throw new Exception("В транспортном контейнере отсутствует значение номера ТОГС");
            }
            
            if (string.IsNullOrEmpty(okpo))
            {
                throw new Exception("В транспортном контейнере отсутствует значение номера ОКПО");
            }
            
            direction.ConcreteDirection = await GetDirection(box, okpo, togs);
            var statDir = (direction.ConcreteDirection as StatDirection);
            // When GetDirection found no certificates, TogsInfos is null or empty; a single entry
            // holding the Togs and an empty thumbprint is put in, and
            // CyrovelEncryptCertificateRequest later rejects that entry for lacking a thumbprint.
            if (statDir!.TogsInfos == null || !statDir!.TogsInfos.Any())
            {
                statDir.TogsInfos = new System.Collections.Generic.List<TogsInfo>
                {
                    new ()
                    {
	                    CertificateThumb = string.Empty,
	                    Togs = togs
                    }
                };
            }
            
            // Unlike the dictionary overload, this path returns without calling ValidateDirection.
            return direction;
        }

        public void ValidateDirection(DirectionInfo directionInfo)
        {
            if (directionInfo.ConcreteDirection is not StatDirection statDirection)
            {
                throw new Exception("В сервис CyrovelDirectionInfoGenerator передан неверный тип НО!");
            }
            statDirection.ValidateDirection();
        }

        private async Task<StatDirection> GetDirection(Boxes box, string okpo, string togs)
        {
            // All four fields must match: box id, this department's type code, Togs as Destination
            // and Okpo as RegNo.
            var pfrDirections = await _directionsPfrRepo.FindAllByWhereAsync(direction =>
                direction.BoxName == box.Id
                && direction.Type == SupportDepartmentType.GetCode()
                && direction.Destination == togs
                && direction.RegNo == okpo);
            // Only a null result throws here; an empty list is handled inside the try block below.
            if (pfrDirections == null)
            {
                throw new Exception($"Выбранное направление недоступно: ТОГС {togs}, ОКПО {okpo}");
            }

            //Ищем подходящее направление обмена среди направлений, принадежащих выбранному ящику
            //Если выбранное направление не найдем - не проблема
            //В первую очередь мы получим сертификат ящика!
            System.Collections.Generic.List<OrgCert>? certs = null;
            try
            {
                if (!pfrDirections.Any())
                {
                    throw new DirectionNotFoundException(togs);
                }
                //Фильтруем по поиску останутся ТОЛЬКО действующие направления!
                pfrDirections = pfrDirections.Where(q =>
                    q.OpenTo >= System.DateTime.Now).ToList();
                
                // Only directions whose OpenTo is at or after the current local time remain; a
                // direction whose OpenTo was yesterday is dropped. The matched directions only
                // gate the certificate search, and none of their fields reach the result.
                if (!pfrDirections.Any())
                {
                    throw new Exception($"Отсутствует активное направление обмена с ТОГС {togs}, ОКПО {okpo}");
                }
                
                
                //Ищем сертификаты ТОГС для выбранного ящика
                //таких сертификатов может быть несколько!
                certs = await _orgCertRepo.FindAllByWhereAsync(r =>
                    r.BoxName == box.Id
                    && r.Destination == togs);

                // Several certificates can match one Togs; certs is assigned before this check, so
                // an empty result leaves an empty list rather than null.
                if (!certs.Any())
                {
                    throw new Exception($"Не удалось найти сертификаты ТОГС {togs}, ОКПО {okpo}!");
                }
            }
            catch (DirectionNotFoundException e)
            {
                // Both handlers only log, so every failure inside the try block still ends in a
                // returned StatDirection.
                _logger.LogWarning(e, "Поиск направления обмена");
            }
            catch (Exception e)
            {
                _logger.LogWarning(e, "Поиск направления обмена");
            }

            // TogsInfos is null when the lookup stopped before certificates were loaded, empty
            // when none were found, and otherwise holds one entry per certificate;
            // CertificateThumb always comes from the box's StatKeyId.
            return new StatDirection
            {
                CertificateThumb = box.StatKeyId,
                Okpo = okpo,
                TogsInfos = certs?.ConvertAll(q => new TogsInfo
                    {
                        CertificateThumb = q.Thumb,
                        Togs = q.Destination
                    }
                )
            };
        }

    }
}
