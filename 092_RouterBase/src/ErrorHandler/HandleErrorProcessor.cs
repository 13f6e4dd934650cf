/*
 * Turns exceptions from named operations into handler results. The two wrapper methods run a
 * delegate and pass any exception to ProcessError. ProcessError first offers the exception to each
 * injected custom processor in enumeration order and returns the first non-null result. Only when
 * none answers is the error logged and converted into an InternalServerError result whose text is
 * formatted from the operation name and exception message.
 */
using Microsoft.Extensions.Logging;
using Router.Interfaces.Const;
using Router.Interfaces.ErrorProcessing;
using Router.Interfaces.Results;
using Router.Shared.Models;
using Router.Shared.Support;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Router.Base.ErrorHandler
{
    public class HandleErrorProcessor : IHandleErrorProcessor, ICustomErrorProcessor
    {
        private readonly ILogger<HandleErrorProcessor> _logger;
        private readonly IEnumerable<ICustomErrorProcessor> _customErrorProcessors;

        public HandleErrorProcessor(IEnumerable<ICustomErrorProcessor> customErrorProcessors, ILogger<HandleErrorProcessor> logger)
        {
            _customErrorProcessors = customErrorProcessors;
            _logger = logger;
        }

        public IHandlerResult ProcessError(string operationName, Exception ex)
        {
            // The first processor returning non-null wins, so registration order decides
            // precedence and later processors never see the exception.
            foreach (var registerProcessor in _customErrorProcessors)
            {
                var resultMessage = registerProcessor.ProcessError(operationName, ex);
                if (resultMessage != null)
                {
                    return resultMessage;
                }
            }

            // Errors handled by a custom processor are not logged here; only this fallback path
            // logs.
            _logger.LogError(ex, "Ошибка при работе над [" + operationName + "]");
            
            return new HandlerResultBase(HandlerExecuteStatus.InternalServerError,
                new ErrorDesc { ErrorText = string.Format(ErrorTextConst.BaseTechnicalError, operationName, ex.Message) }
            );
        }

        /// <summary>
        /// The try also covers the delegate throwing synchronously before it produces a task, not
        /// only failures while awaiting it.
        /// </summary>
        public async Task<IHandlerResult> ProcessErrorAsync(string operationName, Func<Task<IHandlerResult>> action)
        {
            try
            {
                return await action.Invoke();
            }
            catch (Exception err)
            {
                return ProcessError(operationName, err);
            }
        }

        public IHandlerResult ProcessError(string operationName, Func<IHandlerResult> action)
        {
            try
            {
                return action.Invoke();
            }
            catch (Exception err)
            {
                return ProcessError(operationName, err);
            }
        }
    }
}
