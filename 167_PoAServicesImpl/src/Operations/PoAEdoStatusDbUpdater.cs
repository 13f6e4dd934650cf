/*
 * Advances electronic powers of attorney that are in status Sent, using the transaction records
 * stored for their DocFlowId. For each record, the department's success and error codes decide
 * whether a final reply has arrived. For FNS, the Protocol of the matching FNS table row then
 * picks the outcome. "[+]" copies the document into the older power-of-attorney table and marks
 * the record all done. "[-]", or an empty protocol with status 2, records a department error. Both
 * public methods catch and log every exception, so callers never see failures or cancellation. The
 * private per-record method swallows ordinary errors but rethrows DbIsLockedException and
 * TaskCanceledException.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Common.Interfaces;
using Common.Interfaces.Enums;
using Db.Interfaces.Entities.DoverDb;
using Db.Interfaces.Entities.MainDb.Common;
using Db.Interfaces.Entities.MainDb.Fns;
using Db.Interfaces.Exceptions;
using Db.Interfaces.MainDb.Repo.Common;
using Db.Interfaces.MainDb.Repo.Fns;
using Db.Interfaces.PoADb.Repo;
using Microsoft.Extensions.Logging;
using PoA.Common.BaseTypes.Exceptions;
using PoA.Interface.Operations;
using PoA.Interface.Operations.EdoStatusDetector;
using PoA.Interface.Operations.EdoStatusDetector.Sup;

namespace PoA.Services.Impl.Operations
{
    public class PoAEdoStatusDbUpdater : IPoAEdoStatusDbUpdater
    {
        private readonly ILogger<PoAEdoStatusDbUpdater> _logger;
        private readonly IEdoStatusDescFactory _edoStatusDescFactory;
        private readonly IElectronPoARepo _electronPoARepo;
        private readonly IEmailsRepo _emailsRepo;
        private readonly IFnsTableRepo _fnsTableRepo;
        private readonly IFnsOnDovStorageRepo _fnsOnDovStorageRepo;
        private readonly IPowerOfAttorneyRepo _powerOfAttorneyRepo;

        public PoAEdoStatusDbUpdater(ILogger<PoAEdoStatusDbUpdater> logger, IEdoStatusDescFactory edoStatusDescFactory, IElectronPoARepo electronPoARepo, IEmailsRepo emailsRepo,
            IFnsTableRepo fnsTableRepo, IFnsOnDovStorageRepo fnsOnDovStorageRepo, IPowerOfAttorneyRepo powerOfAttorneyRepo)
        {
            _logger = logger;
            _edoStatusDescFactory = edoStatusDescFactory;
            _electronPoARepo = electronPoARepo;
            _emailsRepo = emailsRepo;
            _fnsTableRepo = fnsTableRepo;
            _fnsOnDovStorageRepo = fnsOnDovStorageRepo;
            _powerOfAttorneyRepo = powerOfAttorneyRepo;
        }

        /// <summary>
        /// Batch entry point. An ordinary failure of one record is logged inside UpdatePoAStatus
        /// and the loop moves on. A rethrown DbIsLockedException or TaskCanceledException instead
        /// lands in the outer catch below and stops the remaining records.
        /// </summary>
        public async Task UpdatePoAEdoStatus(CancellationToken token = default)
        {
            try
            {
                // Cancellation surfaces as OperationCanceledException, which the catch below logs
                // as an error rather than propagating.
                token.ThrowIfCancellationRequested();

                _logger.LogTrace("Начинаем обновлять статусы отправленных доверенностей!");

                // Only Sent records are polled. A record whose status is not changed here stays
                // Sent and is checked again on the next run.
                var elPoAListSent = await _electronPoARepo.FindAllByWhereAsync(q => q.Status == PoAStatus.Sent);

                if (elPoAListSent.Count == 0)
                {
                    _logger.LogTrace("Нет данных для обновления статусов!");
                    return;
                }

                _logger.LogInformation($"Необходимо обновить [{elPoAListSent.Count}] доверенностей!");

                foreach (var poADesc in elPoAListSent)
                {
                    token.ThrowIfCancellationRequested();
                    await UpdatePoAStatus(poADesc);
                }

                _logger.LogInformation("Обновление статусов окончено");
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Ошибка при обновлении статусов отправки!");
            }
        }


        /// <summary>
        /// Single-record variant: a missing id raises PoANotFoundException, which the local catch
        /// immediately logs, so the caller gets a completed task either way.
        /// </summary>
        public async Task UpdatePoAEdoStatus(Guid poAId, CancellationToken token = default)
        {
            try
            {
                var dbInfo = await _electronPoARepo.SelectFirsOrDefault(poAId);

                if (dbInfo is null)
                {
                    throw new PoANotFoundException(poAId.ToString());
                }

                await UpdatePoAStatus(dbInfo);
            }
            catch (Exception e)
            {
                _logger.LogError(e, $"Неожиданная ошибка при конвертации доверенности с id [{poAId}]");
            }
        }

        private async Task UpdatePoAStatus(ElectronPoA poADesc)
        {
            try
            {
                var emailInfoBunch =
                    await _emailsRepo.FindAllByWhereAsync(q => q.DocFlowId == poADesc.DocFlowId);

                // With no transactions for this DocFlowId there is nothing to decide yet, and the
                // record stays as it is.
                if (!emailInfoBunch.Any())
                {
                    _logger.LogInformation("По ДО с xmid " + poADesc.DocFlowId + " не найдено транзакций");
                    return;
                }

                var edoStatusDescBase = _edoStatusDescFactory.GetByDep(poADesc.Department);

                // A reply counts as final only if some transaction has the department's success or
                // error DocType; for FNS that means DocType 4 or 33.
                if (emailInfoBunch.Any(q => q.DocType == edoStatusDescBase.SuccessCode ||
                                            q.DocType == edoStatusDescBase.ErrorCode))
                {
                    if (poADesc.Department == DepartmentsType.Fns)
                    {
                        // The FNS row must match both DocFlowId and BoxName; if none matches, only
                        // a warning is logged and the status stays unchanged.
                        var fnsTable = await _fnsTableRepo.GetFirstWhereAsync(q =>
                            q.DocFlowId == poADesc.DocFlowId && q.BoxName == poADesc.BoxName);

                        if (fnsTable is null)
                        {
                            _logger.LogWarning(
                                $"Ожидался статус по транзакции с id [{poADesc.DocFlowId}] который не был найден в таблице [FNS]. Id доверенности [{poADesc.Id}]");
                            return;
                        }

                        // An empty protocol is a final outcome only when the row's Status is 2.
                        // Any other status leaves the record untouched for a later poll.
                        if (string.IsNullOrEmpty(fnsTable.Protocol))
                        {
                            if (fnsTable.Status == 2)
                            {
                                _logger.LogWarning(
                                    $"На ЭДО пришло сообщение об ошибке от монитора. Id доверенности [{poADesc.DocFlowId}]");
                                await _electronPoARepo.SetDepartmentError(poADesc);
                            }
                            else
                            {
                                _logger.LogWarning(
                                    $"Протокол по записи с id [{poADesc.DocFlowId}] ПУСТ!. Id доверенности [{poADesc.Id}]");
                            }

                            return;
                        }

                        switch (fnsTable.Protocol)
                        {
                            case "[+]":
                                // The legacy copy is inserted before the status change, so its
                                // generated id can be stored on the record by
                                // SetStatusAllDoneAndSave.
                                var proxyProxyId = await ConvertElectronPoaToOldTableForFns(poADesc);
                                _logger.LogDebug(
                                    $"Меняем статус на AllDone у доверености с id [{poADesc.Id}] при этом id proxyProxy=[{proxyProxyId}]");
                                await _electronPoARepo.SetStatusAllDoneAndSave(poADesc, proxyProxyId);
                                break;

                            case "[-]":
                                _logger.LogInformation(
                                    $"Для доверенности с xmid [{poADesc.DocFlowId}] будет проставлен статус {PoAStatus.Rejected}. Id доверенности [{poADesc.Id}]");
                                await _electronPoARepo.SetDepartmentError(poADesc);
                                break;

                            // An unknown protocol value is logged as critical, and the record
                            // stays in its current status.
                            default:
                                _logger.LogCritical(
                                    $"Статус принятой доверенности по xmid [{poADesc.DocFlowId}] не ожиданного содержания [{fnsTable.Protocol}]. Id доверенности [{poADesc.Id}]");
                                break;
                        }
                    }
                    else
                    {
                        // Non-FNS departments with a final reply reach this throw; the generic
                        // catch below logs it, so the batch carries on.
                        throw new NotImplementedException("Не понятно что делать дальше с доверенностью не из ФНС");
                    }
                }
                else
                {
                    _logger.LogTrace(
                        $"Для доверенности с id [{poADesc.Id}] и docflowid [{poADesc.DocFlowId}] не найдено новых описаний тразакций");
                }
            }
            catch (DbIsLockedException)
            {
                throw;
            }
            catch (TaskCanceledException)
            {
                throw;
            }
            catch (Exception e)
            {
                _logger.LogError(e, $"Ошибка при обновлении статусов отправленных доверенностей!");
            }
        }

        /// <summary>
        /// Copies the FNS document of an electronic power of attorney into the power-of-attorney
        /// table and returns the new row id. It throws if the stored description or its Document
        /// node is missing.
        /// </summary>
        private async Task<string> ConvertElectronPoaToOldTableForFns(ElectronPoA existPoA)
        {
            _logger.LogTrace($"Начинаем конвертить электронную доверенность в старый формат [{existPoA.Id}]");

            var fnsOnDovStorage = await _fnsOnDovStorageRepo.GetFirstWhereAsync(q => q.IdElectron == existPoA.Id);
            if (fnsOnDovStorage == null)
            {
                throw new Exception(
                    $"Ожидалось описание доверенности, которое не было найдено для электронной доверенности [{existPoA.Id}]");
            }

            var doc = new System.Xml.XmlDocument();
            // The stored bytes are decoded as windows-1251 and later re-encoded with the same code
            // page, so the copy keeps that encoding.
            doc.LoadXml(Encoding.GetEncoding("windows-1251").GetString(fnsOnDovStorage.FileXml));

            var docXmlNode = doc.SelectSingleNode(PoA.Mapper.Models.Const.FnsXpathConst.FileDocument);

            if (docXmlNode == null)
            {
                throw new Exception("НЕ удалось найти ноду Документ по xpath [" +
                                    PoA.Mapper.Models.Const.FnsXpathConst.FileDocument);
            }

            // InnerXml drops the Document element's own tag and attributes, so the result is an
            // XML declaration followed by the element's children.
            var converted = "<?xml version=\"1.0\" encoding=\"WINDOWS-1251\"?>" + docXmlNode.InnerXml;

            // A new GUID with dashes turned into underscores and letters upper-cased; the same
            // value fills the row id and all three person-id fields.
            var proxyProxyId = Guid.NewGuid().ToString().Replace("-", "_").ToUpper();

            _logger.LogInformation("Добавляем запись в таблицу ProxyProxy");
            await _powerOfAttorneyRepo.InsertAsync(new PowerOfAttorneyDbEntry()
            {
                Id = proxyProxyId,
                IdPersonRps = proxyProxyId,
                IdPersonPowerOfAttorney = proxyProxyId,
                IdPersonPrc = proxyProxyId,
                FileXml = Encoding.GetEncoding("windows-1251").GetBytes(converted),
                DateExp = existPoA.ExpireDate.ToString("dd.MM.yyyy"),
                Dates = existPoA.BeginDate.ToString("dd.MM.yyyy"),
                Number = existPoA.Number,
                Inn = existPoA.PrincipalInn,
                Kpp = existPoA.PrincipalKpp,
                InnPowerOfAttorney = existPoA.RepresentativeInn,
                KppPowerOfAttorney = existPoA.RepresentativeKpp,
                Name = existPoA.PrincipalName
            });

            return proxyProxyId;
        }
    }
}
