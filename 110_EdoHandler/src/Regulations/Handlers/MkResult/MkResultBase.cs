/*
 * Base class for the result builders. OperateWithRemove runs an operation over a document batch
 * and logs and rethrows any exception; on success or failure, it then asks the shared stream
 * provider to remove the batch's streams.
 */
using System;
using System.Threading.Tasks;
using MK.Interface.Models.Impl;
using MK.Interface.Models.Result;
using Microsoft.Extensions.Logging;
using OnlineMK.Models.Common.DocumentInfo;
using StreamProvider.Abstraction;

namespace EdoHandler.Regulations.Handlers.MkResult
{
    /// <inheritdoc />
    public class MkResultBase
    {
        /// <inheritdoc />
        protected readonly IStreamProvider _streamProvider;
        /// <inheritdoc />
        protected readonly ILogger _logger;
        
        /// <inheritdoc />
        public MkResultBase(IStreamProvider streamProvider, ILogger logger)
        {
            _streamProvider = streamProvider;
            _logger = logger;
        }
        
        /// <summary>
        /// The operation text only goes into the error log message, and the exception is rethrown
        /// with its original stack.
        /// </summary>
        protected async Task<IResult> OperateWithRemove(DocumentBatch docBatch, Func<DocumentBatch, Task<IResult>> func, string operation)
        {
            try
            {
                return await func(docBatch);
            }
            catch (Exception e)
            {
                _logger.LogError(e, $"При {operation} для пачки в МК произошла ошибка!");
                throw;
            }
            finally
            {
                // Runs on success and failure alike, removing each document's stream by the
                // IdDocument key under which it was added while the batch was built.
                foreach (var docToValidate in docBatch.DocsToValidate)
                {
                    _streamProvider.TryRemove(docToValidate.IdDocument);
                }
            }
        }
    }
}
