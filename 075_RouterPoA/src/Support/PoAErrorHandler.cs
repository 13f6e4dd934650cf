/*
 * Turns known power-of-attorney exceptions into error responses and registers that handler with
 * the service collection. ProcessError picks a status code, header, message and custom flag for
 * each exception type. It then logs the exception with the operation name and returns a
 * HandlerResultBase carrying an ErrorDesc. Exceptions it does not list get null and are not logged
 * here.
 */
using System;
using ExternalService.Interface.BaseTypes.Exceptions;
using Helper.Static.Common;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using PoA.Common;
using PoA.Common.BaseTypes.Exceptions;
using Router.Interfaces.ErrorProcessing;
using Router.Interfaces.Results;
using Router.Shared.Models;
using Router.Shared.Support;
using SendToDepartmentService.Interfaces.Exc;
using SenderIdentification.Interfaces.Exceptions;
using SignFileService.Interfaces;

namespace Router.PoA.Support
{
    /// <summary>
    /// Extension that adds PoAErrorHandler to a service collection through AppendErrorHandler and
    /// returns the collection for chaining.
    /// </summary>
    public static class Di
    {
        public static IServiceCollection AddPoAErrorHandler(this IServiceCollection serviceCollection)
        {
            return serviceCollection.AppendErrorHandler<PoAErrorHandler>();
        }
    }

    public class PoAErrorHandler : ICustomErrorProcessor
    {
        private readonly ILogger<PoAErrorHandler> _logger;

        public PoAErrorHandler(ILogger<PoAErrorHandler> logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// The defaults are InternalServerError, no header, an empty message and a non-custom
        /// error; each case overrides only what it needs.
        /// </summary>
        public IHandlerResult ProcessError(string operationName, Exception ex)
        {
            var errorMessage = string.Empty;
            string errorHeader = null;
            var isCustomError = false;
            var errorCode = HandlerExecuteStatus.InternalServerError;

            // Not-found, argument and HTTP-client resolution errors get BadRequest. Auth, import,
            // sign, send and sender errors keep InternalServerError.
            switch (ex)
            {
                case PoANotFoundException poaEx:
                    errorCode = HandlerExecuteStatus.BadRequest;
                    errorMessage = string.Format(PoAErrorTextConst.PoANotFoundException, operationName, poaEx.Id);
                    break;
                // Auth, sign and sender cases are the only ones that set a header and the custom
                // flag.
                case AuthFailedException:
                    errorHeader = "Не можем открыть доверенность для редактирования";
                    errorMessage = PoAErrorTextConst.AuthFailedError;
                    isCustomError = true;
                    break;
                case ImportDocumentException importEx:
                    errorMessage = string.Format(PoAErrorTextConst.ImportError, operationName, importEx.ImportType, importEx.Reason);
                    break;
                case SignFileException signEx:
                    errorHeader = "Не можем подписать доверенность";
                    errorMessage = signEx.Message;
                    isCustomError = true;
                    break;
                case SendCommonException sendEx:
                    errorMessage = string.Format(PoAErrorTextConst.SendError, sendEx.Message);
                    break;
                case ArgumentOfPoAException argumentsEx:
                    errorCode = HandlerExecuteStatus.BadRequest;
                    errorMessage = argumentsEx.Message;
                    break;
                case FailedToResolveHttpClientException failEx:
                    errorCode = HandlerExecuteStatus.BadRequest;
                    // The message combines the operation, the URI that could not be resolved and
                    // all inner exception messages.
                    errorMessage = string.Format(PoAErrorTextConst.PingFailedException, operationName, failEx.FailedToResolveUri, failEx.GetAllInnerExceptionMessage());
                    break;
                case SenderNotFoundException:
                    errorHeader = "Не можем отправить доверенность в ФНС";
                    errorMessage = "Пожалуйста, обратитесь в техподдержку";
                    isCustomError = true;
                    break;
                default:
                    // Returning null here skips both logging and result creation for unlisted
                    // exceptions.
                    return null;
            }

            // Only matched exceptions are logged, each with its stack and the operation name.
            _logger.LogError(ex, $"Ошибка при работе с доверенностями в части [{operationName}]");

            return new HandlerResultBase(
                errorCode,
                new ErrorDesc
                    {
                        Header = errorHeader,
                        ErrorText = errorMessage,
                        CustomError = isCustomError
                    });
        }
    }
}
