/*
 * Builds the SocFund exchange direction for a box, either from a main-document dictionary or from
 * a transport package; the generator is registered under the Pfr department type. Both overloads
 * resolve the box, set the monitor email and organisation data through the base helpers, obtain
 * the counterparty RNS and then call GetDirection. GetDirection picks matching Etk direction
 * records and a certificate for the fixed "PFR-001" destination. The dictionary path then
 * validates the direction and looks up the client certificate in the personal store. The package
 * path checks the parent flow for outgoing flows whose transaction code is not 1, and fills in a
 * missing fund number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using Db.Interfaces.Entities.MainDb.Common;
using Db.Interfaces.Entities.MainDb.DocFlows.SocFund;
using Db.Interfaces.MainDb.Base;
using Db.Interfaces.MainDb.Repo.Common;
using Db.Interfaces.MainDb.Repo.Directions;
using Db.Interfaces.MainDb.Repo.Pfr;
using EdoHandler.Regulations.Interfaces.Handlers.UserRequests;
using EdoHandler.Regulations.Models.DirectionsInfo;
using MK.ResultAdapter;
using MK.ResultAdapter.Const;
using Microsoft.Extensions.Logging;
using OnlineMK.Models.Out.Dict;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container.PackageDescription;
using ZalneTro.Abstractions.Extensions.Regulations;
using ZalneTro.Departments;
using IxdeTro.Interface.Base;

namespace EdoHandler.Regulations.Handlers.UserRequests.Departments.SocFund
{
    internal class SocFundDirectionInfoGenerator : DirectionInfoGeneratorBase, IDirectionInfoGenerator
    {
        private readonly IDirectionsPfrRepo _directionsPfrRepo;
        private readonly IOrgCertRepo _orgCertRepo;
        private readonly ILogger<SocFundDirectionInfoGenerator> _logger;
        private readonly IDocFlowsRepo<SocFundDocFlow> _socFundDocFlowsRepo;
        private readonly IPensionEtkRepo _pensionEtkRepo;
        private readonly ICertRepo _certsRepo;
        private readonly IIxdeTroCertificateOperations _ixdeTroCertificateOperations;
        /// <summary>
        /// The factory keys generators by this value, so only one generator may report each
        /// department type.
        /// </summary>
        public ZalneTro.Abstractions.Abstract.DepartmentType SupportDepartmentType => ZalneTro.Departments.DepartmentType.Pfr;

        /// <summary>
        /// Id Pfr быдло-хардкод
        /// </summary>
        private string PfrDestination => "PFR-001";

        public SocFundDirectionInfoGenerator(IBoxesRepo boxesRepo, IDirectionsPfrRepo directionsPfrRepo, IOrgCertRepo orgCertRepo, ILogger<SocFundDirectionInfoGenerator> logger, IDocFlowsRepo<SocFundDocFlow> socFundDocFlowsRepo, IPensionEtkRepo pensionEtkRepo, ICertRepo certsRepo, IIxdeTro ixdeTro) : base(boxesRepo)
        {
            _directionsPfrRepo = directionsPfrRepo;
            _orgCertRepo = orgCertRepo;
            _logger = logger;
            _socFundDocFlowsRepo = socFundDocFlowsRepo;
            _pensionEtkRepo = pensionEtkRepo;
            _certsRepo = certsRepo;
            _ixdeTroCertificateOperations = ixdeTro.IxdeTroCertificateOperations;
        }

        public async Task<DirectionInfo> GenerateDirectionAsync(string boxName, Dictionary mainDocDictionary)
        {
            var box = await GetBoxByName(boxName);
            var result = new DirectionInfo()
            {
                MonitorEmail = box.PfrEmail
            };
            FillAdditionalData(result, box);

            // A missing or empty RNS is logged and the method returns null instead of throwing, so
            // callers must handle a null result. Exceptions from later steps still propagate.
            var contragentRns = mainDocDictionary.FirstOrDefaultTx(MkFlagsConst.RefPfrRns);
            try
            {
                if (string.IsNullOrEmpty(contragentRns))
                {
                    throw new Exception("Отсутствует значение РНС");
                }
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Генерация направления обмена");
                return null;
            }

            var fund = await GetDirection(box, contragentRns);

            // Validation and the client certificate lookup run only after GetDirection succeeds,
            // so a missing direction record is reported before any certificate problem.
            fund.ValidateDirection();

            CheckClientCertFio(box.PfrKeyId, mainDocDictionary);

            result.ConcreteDirection = fund;
            return result;
        }

        public async Task<DirectionInfo> GenerateDirectionAsync(string boxName, IPackage package)
        {
            var box = await GetBoxByName(boxName);
            var result = new DirectionInfo
            {
                MonitorEmail = box.PfrEmail
            };
            FillAdditionalData(result, box);

            var contragent = GetAbonentSubject(package);
            var receiver = GetReceiverSubject(package);

            // The RNS is the last dot-separated part of the counterparty Id. For example,
            // "a.b.123" yields "123", and an Id without dots is used whole.
            var contragentRns = contragent.Id.Split('.').Last();
            var recipientSocFundNumber  = receiver.Id;

            // As in the dictionary overload, an empty RNS or fund number is logged and becomes a
            // null result rather than an exception.
            try
            {
                if (string.IsNullOrEmpty(contragentRns))
                {
                    throw new Exception("В транспортном контейнере отсутствует значение РНС");
                }
                if (string.IsNullOrEmpty(recipientSocFundNumber))
                {
                    throw new Exception("В транспортном контейнере отсутствует значение номера Соцфонда");
                }
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Генерация направления обмена");
                return null;
            }

            // For outgoing flows whose transaction code is not 1, a SocFund doc flow with the same
            // DocFlowId must already exist; otherwise the call throws.
            if (package.TransactionType.GetCode() != 1 && package.DocFlowType.IsOut)
            {
                var doc = await _socFundDocFlowsRepo.GetFirstWhereAsync(q => q.DocFlowId == package.DocFlowId);
                if (doc == null)
                {
                    throw new Exception("В БД не найдено родительского ЭДО с идентификатором " + package.DocFlowId);
                }
            }

            var fund = await GetDirection(box, contragentRns);
            // GetDirection leaves the fund number null when no certificate was found, and it then
            // falls back to PfrDestination. A found certificate carries that same value, because
            // certificates are filtered by that destination.
            if (string.IsNullOrEmpty(fund.SocFundDirections.SocFundNumber))
            {
                fund.SocFundDirections.SocFundNumber = PfrDestination;
            }


            result.ConcreteDirection = fund;
            return result;
        }

        public void ValidateDirection(DirectionInfo directionInfo)
        {
            // Accepts only a SocFundDirectionInfo as ConcreteDirection and delegates to its own
            // ValidateDirection.
            if (directionInfo.ConcreteDirection is not SocFundDirectionInfo data)
            {
                throw new Exception("В сервис SocFundDirectionInfoGenerator передан неверный тип НО!");
            }

            data.ValidateDirection();
        }

        private async Task<SocFundDirectionInfo> GetDirection(Db.Interfaces.Entities.MainDb.Common.Boxes box, string rns)
        {
            // The first pass matches box, department code, RNS as RegNo and Etk equal to 1. Only a
            // representative box gets a second pass without the RNS filter, so it may receive
            // directions registered under another RNS.
            var pfrDirections = await _directionsPfrRepo.FindAllByWhereAsync(r => r.BoxName == box.Id &&
                r.Type == SupportDepartmentType.GetCode() &&
                r.RegNo == rns &&
                r.Etk == 1);

            if (pfrDirections == null || !pfrDirections.Any())
            {
                if (box.Representative)
                {
                    pfrDirections = await _directionsPfrRepo.FindAllByWhereAsync(r => r.BoxName == box.Id &&
                        r.Type == SupportDepartmentType.GetCode() &&
                        r.Etk == 1);
                }
            }

            if (pfrDirections == null || !pfrDirections.Any())
            {
                throw new Exception("Выбранное направление недоступно: РНС " + rns);
            }

            List<OrgCert> certs = null;
            // Certificates for this box and the fixed destination are preferred, then any box's
            // certificates for it. Every exception here, including the none-found one, is logged
            // as a warning and swallowed, so certs may stay null or empty and the result then
            // carries a null thumbprint and fund number.
            try
            {
                certs = await _orgCertRepo.FindAllByWhereAsync(r => r.BoxName == box.Id && r.Destination == PfrDestination);
                if (!certs.Any())
                {
                    certs = await _orgCertRepo.FindAllByWhereAsync(r => r.Destination == PfrDestination);
                }

                if (!certs.Any())
                {
                    throw new Exception("Не удалось найти сертификаты РНС " + rns + "!");
                }
            }
            catch (Exception e)
            {
                _logger.LogWarning(e, "Поиск направления обмена");
            }

            // The client thumbprint comes from the box's PfrKeyId, and only the first certificate
            // found is used.
            var result = new SocFundDirectionInfo
            {
                ClientCertificateThumb = box.PfrKeyId,
                Rns = rns,
                SocFundDirections = new SocFundData
                {
                    CertificateThumb = certs?.FirstOrDefault()?.Thumb,
                    SocFundNumber = certs?.FirstOrDefault()?.Destination
                }
            };
            return result;
        }
        private void CheckClientCertFio(string thumb, Dictionary mainDocDictionary)
        {
            try
            {
                // Opens the current user's personal store and looks up the thumbprint in lower
                // case. Any exception from either step is logged and replaced by a user-facing
                // message asking to insert the token and resend.
                var certStore = _ixdeTroCertificateOperations
                    .OpenStore(StoreLocation.CurrentUser, "My");
                var clientCert = certStore.FindByThumb(thumb.ToLower(), null);
            }
            catch (Exception e)
            {
                _logger.LogWarning(e, "Поиск сертификата " + thumb);
                throw new Exception("Не удалось найти сертификат отправителя! Вставьте токен или убедитесь, что сертификат есть в хранилище Личные в Windows. После — повторите отправку с выходного контроля");
            }
        }
    }
}
