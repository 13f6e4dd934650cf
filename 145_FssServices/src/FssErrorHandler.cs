/*
 * Maps a fixed set of FSS exception types to a 500 result carrying the exception message, logging
 * each one, and returns null for any other exception.
 */
using System;
using Fss.Exceptions;
using Microsoft.Extensions.Logging;
using Router.Interfaces.ErrorProcessing;
using Router.Interfaces.Results;
using Router.Shared.Models;

namespace Fss.Services
{
    /// <summary>
    /// Gives the FSS exceptions' own texts to the page; any other exception is left to the next processor.
    /// </summary>
    public class FssErrorHandler : ICustomErrorProcessor
    {
        private readonly ILogger<FssErrorHandler> _logger;

        public FssErrorHandler(ILogger<FssErrorHandler> logger)
        {
            _logger = logger;
        }

        public IHandlerResult ProcessError(string operationName, Exception ex)
        {
            switch (ex)
            {
                // All nine labels share one branch because empty case labels fall through; a type
                // pattern also matches subclasses of each listed exception.
                case FssAuthException:
                case FssOsImportException:
                case FssDirectionException:
                case FssConfirmationNoticeException:
                case FssCreateAproveContentException:
                case FssCreateRefuseFileException:
                case FssCreateSalaryRequestException:
                case FssRequirementAsnwerCreatorException:
                case OsAnotherFileException:
                    _logger.LogError(ex, $"Ошибка при работе с ФСС в части [{operationName}]");
                    // The raw exception message becomes ErrorText, so it reaches the caller
                    // unchanged with status 500.
                    return new HandlerResultBase(500, new ErrorDesc { ErrorText = ex.Message });
                default:
                    return null;
            }
        }
    }
}
