/*
 * Signs one power-of-attorney record through ISignFileService and records failures on it. A
 * missing record goes straight to the error processor. Every other exception first stores status
 * ErrorOnSend with all inner exception messages and is then passed to the error processor.
 */
using System;
using System.Threading.Tasks;
using Common.Interfaces.Enums;
using Helper.Static.Common;
using PoA.Common;
using PoA.Common.BaseTypes.Enums;
using PoA.Common.BaseTypes.Exceptions;
using Router.Interfaces.ErrorProcessing;
using Router.Interfaces.Results;
using Router.Shared;
using Router.Shared.Attributes;
using Router.Shared.Support.WebView;
using SignFileService.Interfaces;

namespace Router.PoA
{
    [TxRoute("api/poa")]
    public class SignController : RouteHandlerBase
    {
        private readonly ISignFileService _signFileService;
        private readonly IHandleErrorProcessor _poAErrorHandler;
        private readonly Db.Interfaces.PoADb.Repo.IElectronPoARepo _electronPoARepo;

        public SignController(ISignFileService signFileService, IHandleErrorProcessor poAErrorHandler, Db.Interfaces.PoADb.Repo.IElectronPoARepo electronPoARepo)
        {
            _signFileService = signFileService;
            _poAErrorHandler = poAErrorHandler;
            _electronPoARepo = electronPoARepo;
        }

        [TxRoute("sign")]
        public async Task<IHandlerResult> Sign(Guid id)
        {
            var operationName = OperationPartDesc.PoASign;
            return await _poAErrorHandler.ProcessErrorAsync(
                operationName,
                async () =>
                    {
                        try
                        {
                            await _signFileService.SignPoa(id);
                            return OkResult();
                        }
                        catch (PoANotFoundException ex)
                        {
                            // Nothing is written to the database when the record does not exist.
                            return _poAErrorHandler.ProcessError(operationName, ex);
                        }
                        catch (Exception ex)
                        {
                            // Signing failures use ErrorOnSend, not the OnSendError used by the
                            // send route, so GetExtendedInfo returns this text without a template.
                            // A SignFileException then gets its own header and the custom flag
                            // from PoAErrorHandler.
                            await _electronPoARepo.SetErrorText(
                                id,
                                PoAStatus.ErrorOnSend,
                                ex.GetAllInnerExceptionMessage());
                            return _poAErrorHandler.ProcessError(operationName, ex);
                        }
                    });
        }
    }
}
