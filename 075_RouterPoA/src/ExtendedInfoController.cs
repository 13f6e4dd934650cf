/*
 * Returns the error details of one power-of-attorney record, chosen by its status. The record's
 * stored ErrorText is either returned as is or placed into a format string from PoAErrorTextConst.
 * The result is wrapped in an ok response inside the error processor's wrapper.
 */
using System;
using System.Threading.Tasks;
using Common.Interfaces.Enums;
using PoA.Common;
using PoA.Common.BaseTypes.Enums;
using PoA.Common.BaseTypes.Exceptions;
using Router.Interfaces.ErrorProcessing;
using Router.Interfaces.Results;
using Router.PoA.Models.Response;
using Router.Shared;
using Router.Shared.Attributes;
using Router.Shared.Support.WebView;

namespace Router.PoA
{
    [TxRoute("api/poa")]
    public class ExtendedInfoController : RouteHandlerBase
    {
        private readonly IHandleErrorProcessor _poAErrorHandler;
        private readonly Db.Interfaces.PoADb.Repo.IElectronPoARepo _electronPoARepo;


        public ExtendedInfoController(
            IHandleErrorProcessor poAErrorHandler,
            Db.Interfaces.PoADb.Repo.IElectronPoARepo electronPoARepo)
        {
            _poAErrorHandler = poAErrorHandler;
            _electronPoARepo = electronPoARepo;
        }

        [TxRoute("extendedInfo")]
        public async Task<IHandlerResult> GetExtendedInfo(Guid id)
        {
            return await _poAErrorHandler.ProcessErrorAsync(
                OperationPartDesc.PoAExtendedInfoReceived,
                async () =>
                    {
                        // A missing record throws PoANotFoundException, which PoAErrorHandler
                        // turns into a bad-request response.
                        var poa = await _electronPoARepo.SelectFirsOrDefault(id);

                        if (poa == null)
                        {
                            throw new PoANotFoundException(id.ToString());
                        }

                        // ErrorOnProcessing and OnSendError wrap the text in the schema-error and
                        // send-error templates. ErrorOnSend and every other status return
                        // ErrorText unchanged, so a record without an error gives back whatever
                        // empty or null text it holds.
                        var result = new PoAExtendedInfo
                                         {
                                             ExtendedInfo = poa.Status switch
                                                                {
                                                                    PoAStatus.ErrorOnSend => poa.ErrorText,
                                                                    PoAStatus.ErrorOnProcessing => string.Format(PoAErrorTextConst.SchemaError, poa.ErrorText),
                                                                    PoAStatus.OnSendError => string.Format(PoAErrorTextConst.SendError,poa.ErrorText),
                                                                    _ => poa.ErrorText
                                                                }

                                         };

                        return OkResult(result);
                    });
        }
    }
}
