/*
 * Sends one power-of-attorney record to the tax service through ISendToDepartmentService and
 * records failures on the record. A missing record is reported without touching the database. Any
 * other failure first stores status OnSendError with the full chain of exception messages and is
 * then passed to the error processor.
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
using SendToDepartmentService.Interfaces;

namespace Router.PoA
{
    [TxRoute("api/poa")]
    public class SendController : RouteHandlerBase
    {
        private readonly ISendToDepartmentService _sendToDepartmentService;
        private readonly IHandleErrorProcessor _poAErrorHandler;
        private readonly Db.Interfaces.PoADb.Repo.IElectronPoARepo _electronPoARepo;

        public SendController(ISendToDepartmentService sendToDepartmentService, IHandleErrorProcessor poAErrorHandler, Db.Interfaces.PoADb.Repo.IElectronPoARepo electronPoARepo)
        {
            _sendToDepartmentService = sendToDepartmentService;
            _poAErrorHandler = poAErrorHandler;
            _electronPoARepo = electronPoARepo;
        }

        [TxRoute("send")]
        public async Task<IHandlerResult> SendToFns(Guid id)
        {
            var operationName = OperationPartDesc.PoASend;
            return await _poAErrorHandler.ProcessErrorAsync(
                operationName,
                async () =>
                    {
                        try
                        {
                            await _sendToDepartmentService.SendDocumentPoaToIFns(id);
                            return OkResult();
                        }
                        catch (PoANotFoundException ex)
                        {
                            // No record exists, so no status can be written, and the error goes
                            // straight to the processor.
                            return _poAErrorHandler.ProcessError(operationName, ex);
                        }
                        catch(Exception ex)
                        {
                            // Status and error text are saved before the error response is built,
                            // so the failure stays on the record. GetExtendedInfo later formats
                            // OnSendError text with the send-error template.
                            await _electronPoARepo.SetErrorText(
                                id,
                                PoAStatus.OnSendError,
                                ex.GetAllInnerExceptionMessage());
                            // For exception types PoAErrorHandler does not list, its ProcessError
                            // returns null.
                            return _poAErrorHandler.ProcessError(operationName, ex);
                        }
                    });
        }
    }
}
