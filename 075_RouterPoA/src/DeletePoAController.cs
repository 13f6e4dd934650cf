/*
 * Deletes one power-of-attorney record by id. It first checks that the record exists, that its
 * status still allows removal and that no document flow has been started for it. All work runs
 * inside the error processor's wrapper, so the not-found and argument exceptions thrown here
 * become responses there. Rows in the FNS_ONDOV_STORAGE table tied to the record are removed
 * before the record itself.
 */
using System;
using System.Threading.Tasks;
using Common.Interfaces.Enums;
using Microsoft.Extensions.Logging;
using PoA.Common;
using PoA.Common.BaseTypes.Enums;
using PoA.Common.BaseTypes.Exceptions;
using Router.Interfaces.ErrorProcessing;
using Router.Interfaces.Results;
using Router.PoA.Models.Request;
using Router.Shared;
using Router.Shared.Attributes;
using Router.Shared.Support.WebView;

namespace Router.PoA
{
    [TxRoute("api/poa")]
    public class DeletePoAController : RouteHandlerBase
    {
        private readonly IHandleErrorProcessor _poAErrorHandler;
        private readonly ILogger<DeletePoAController> _logger;
        private readonly Db.Interfaces.PoADb.Repo.IElectronPoARepo _electronPoARepo;
        private readonly Db.Interfaces.PoADb.Repo.IFnsOnDovStorageRepo _fnsOnDovStorageRepo;


        public DeletePoAController(
            IHandleErrorProcessor poAErrorHandler,
            ILogger<DeletePoAController> logger,
            Db.Interfaces.PoADb.Repo.IElectronPoARepo electronPoARepo,
            Db.Interfaces.PoADb.Repo.IFnsOnDovStorageRepo fnsOnDovStorageRepo)
        {
            _poAErrorHandler = poAErrorHandler;
            _logger = logger;
            _electronPoARepo = electronPoARepo;
            _fnsOnDovStorageRepo = fnsOnDovStorageRepo;
        }

        [TxRoute("delete")]
        public async Task<IHandlerResult> DeleteExistPoA(Guid id)
        {
            return await _poAErrorHandler.ProcessErrorAsync(
                OperationPartDesc.PoADelete,
                async () =>
                    {
                        // Null here means no record has this id; the thrown exception is mapped to
                        // a bad-request response by PoAErrorHandler.
                        var poa = await _electronPoARepo.SelectFirsOrDefault(id);
                        if (poa == null)
                        {
                            throw new PoANotFoundException(id);
                        }

                        // Relies on enum ordering: any status declared after OnSendError is
                        // rejected, so only statuses up to and including OnSendError can be
                        // deleted.
                        if (poa.Status > PoAStatus.OnSendError)
                        {
                            throw new ArgumentOfPoAException(
                                $"Доверенность с именем [{poa.Number}] имеет статус доверенности, который не поддерживает удаления.");
                        }

                        // A non-empty DocFlowId marks a record already sent into a document flow,
                        // and such records are kept.
                        if (!string.IsNullOrEmpty(poa.DocFlowId))
                        {
                            throw new ArgumentOfPoAException($"Доверенность с именем [{poa.Number}] не возможно удалить так как для нее уже был создан документоооборот.");
                        }

                        // Storage rows that reference the record are removed first; the returned
                        // result is only logged and not checked.
                        var result = await _fnsOnDovStorageRepo.DeleteIfPoAIdEquals(poa.Id);
                        _logger.LogInformation(
                            $"Результат удаления из таблицы FNS_ONDOV_STORAGE [{result}]");

                        _electronPoARepo.Delete(poa);
                        _logger.LogInformation(
                            $"Инфа по доверенности с id [{id}] была удалена из БД");

                        return OkResult();
                    });
        }
    }
}
