/*
 * Advances a power-of-attorney record one step along its delivery statuses: SentToBox becomes
 * TakenFromBox, and TakenFromBox becomes ConfirmedInFfms. Each call moves exactly one step, so two
 * calls on a SentToBox record reach ConfirmedInFfms. Any other status is refused.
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
    public class StatusController : RouteHandlerBase
    {
        private readonly IHandleErrorProcessor _poAErrorHandler;
        private readonly ILogger<StatusController> _logger;
        private readonly Db.Interfaces.PoADb.Repo.IElectronPoARepo _electronPoARepo;

        public StatusController(
            IHandleErrorProcessor poAErrorHandler,
            ILogger<StatusController> logger,
            Db.Interfaces.PoADb.Repo.IElectronPoARepo electronPoARepo)
        {
            _poAErrorHandler = poAErrorHandler;
            _logger = logger;
            _electronPoARepo = electronPoARepo;
        }

        [TxRoute("changeStatus")]
        public async Task<IHandlerResult> HandleResult(Guid id)
        {
            // This operation name is what PoAErrorHandler would place into its messages and log
            // entry.
            return await _poAErrorHandler.ProcessErrorAsync(
                "обновить статус",
                async () =>
                    {
                        var poa = await _electronPoARepo.SelectFirsOrDefault(id);
                        if (poa == null)
                        {
                            throw new PoANotFoundException(id.ToString());
                        }

                        _logger.LogDebug($"Обновим статус доверенности  c id [{id}] и текущим статусом [{poa.Status}]");

                        switch (poa.Status)
                        {
                            case PoAStatus.SentToBox:
                                poa.Status = PoAStatus.TakenFromBox;
                                break;
                            case PoAStatus.TakenFromBox:
                                poa.Status = PoAStatus.ConfirmedInFfms;
                                break;
                            default:
                                // A plain Exception is not one of PoAErrorHandler's cases, so that
                                // handler returns null for it and logs nothing.
                                throw new Exception($"Переданный статус не нормален для смены [{poa.Status}]");
                        }

                        // Each successful step clears the error text, so earlier failure text no
                        // longer shows after the move.
                        poa.ErrorText = "";

                        // The new status and the cleared text are saved together in one update.
                        await _electronPoARepo.UpdateAsync(poa);

                        return OkResult();
                    });
        }
    }
}
