// ReSharper disable once RedundantUsingDirective

using MessageBroker.Interface;
using MessageBroker.Interface.Constant;
using MessageBroker.Mk.Messages;
using MessageBroker.Mk.Messages.Enums;
using MessageBroker.WorkerService;
using Microsoft.Extensions.Logging;

using MK.Interface;
using MK.Interface.Models;
using MK.Interface.Models.Impl;
using MK.Interface.Models.Result;
using System;
using System.Collections.Generic;

// ReSharper disable once RedundantUsingDirective
using System.Linq;

// ReSharper disable once RedundantUsingDirective
using System.Text;
using System.Threading.Tasks;

using Cache.Interfaces;
using OnlineMK.Models.Common.DocumentInfo;

namespace MK.Queue.Operator
{
    /// <summary>
    /// Hosted queue consumer whose base adapter reads ValidateRequest messages from the queue named
    /// by OperateQueueName and hands each one to ExecuteOperation, which runs the requested IMk
    /// operation and stores the outcome in the local cache under the request id.
    /// </summary>
    public class MkQueueService : MessageBrokerAdapter<ValidateRequest>
    {
        private readonly ILogger<MkQueueService> _logger;

        private readonly ILocalCacheProvider _cacheOperator;
        private readonly IMk                 _mk;

        /// <inheritdoc />
        public MkQueueService(IMessageBrokerOperator messageBrokerOperator, ILoggerFactory loggerFactory, IMk mk, ILocalCacheProvider cacheOperator) : base(messageBrokerOperator, loggerFactory.CreateLogger<MessageBrokerAdapter<ValidateRequest>>())
        {

            _mk = mk;
            _cacheOperator = cacheOperator;
            // This logger is separate from the one passed to the base constructor, which is
            // created for the generic adapter type.
            _logger        = loggerFactory.CreateLogger<MkQueueService>();
        }

        /// <inheritdoc />
        protected override string OperateQueueName => QueueName.MkQueue;

        /// <summary>  
        /// Произвести операцию
        /// </summary>
        /// <param name="objectOf">Данные, по которым необходимо произвести операцию</param>
        protected override async Task ExecuteOperation(ValidateRequest objectOf)
        {
            // Both Count() and GetFileNameDesc enumerate DocsToValidates, so the sequence is
            // walked twice.
            _logger.LogInformation($"Получено новое задание с id запроса [{objectOf.RequestId}] для модуля валидации МК типа :[{ objectOf.OperationType}]" +
                                   $".Документов при этом [{objectOf.DocsToValidates.Count()}] имена файлов {GetFileNameDesc(objectOf.DocsToValidates)}");

            // Each arm starts its IMk call at once and builds its own document batch.
            // GetDocCircInfo uses only the file name, and any other operation type yields null.
            Task<IResult> resultTask = objectOf.OperationType switch
            {
                MkOperationType.Extract               => _mk.Extract(CreateDocumentBatch(objectOf)),
                MkOperationType.Validate              => _mk.Validate(CreateDocumentBatch(objectOf)),
                MkOperationType.ExtractWithValidate   => _mk.ExtractWithValidate(CreateDocumentBatch(objectOf)),
                MkOperationType.Visualize             => _mk.Visualize(CreateDocumentBatch(objectOf), objectOf.VisualizationParams),
                MkOperationType.GetDocCircInfo        => _mk.GetDocCircInfo(objectOf.DocCircInfoFileName),
                _                                     => null,
            };

            // An unmatched operation type becomes a NotSupportedException before anything is
            // awaited, so nothing is cached for that request.
            if (resultTask == null)
            {
                throw new NotSupportedException($"Переданный тип операции не возможно выполнить [{objectOf.OperationType}]");
            }

            IResult result = await resultTask;

            _logger.LogTrace($"Результат по id [{objectOf.RequestId}] [{objectOf.OperationType}]" +
                             $" [ValidResultDesc:{result.ValidResultDesc}]" +
                             $" [IsValidSuccess:{result.IsValidSuccess}]" +
                             $" [DisableAnotherCallForSession:{result.DisableAnotherCallForSession}]" +
                             $" [ErrorText:{result.ErrorText}]");

            // Stamping the request id on the result ties the cached value to the request that
            // produced it.
            result.ValidationId = objectOf.RequestId;

            // The cache key is the string form of the same RequestId that was just written into
            // ValidationId.
            _cacheOperator.SaveDataToCache(objectOf.RequestId.ToString(), result, null);
        }

        /// <summary>
        /// Wraps the request's checker settings and document sequence in a new DocumentBatch
        /// without copying the documents.
        /// </summary>
        private IDocumentBatch CreateDocumentBatch(ValidateRequest requestObj)
        {
            return new DocumentBatch()
            {
                CheckersSettings = requestObj.CheckersSettings,
                DocsToValidate   = requestObj.DocsToValidates,
            };
        }

        /// <summary>
        /// Puts each document on its own line as FileName:IdDocument. For example, a.pdf with id 1
        /// and b.pdf with id 2 give a newline, a.pdf:1, a newline and b.pdf:2. A null document adds
        /// a line with only the colon, and an empty sequence gives an empty string.
        /// </summary>
        private static string GetFileNameDesc(IEnumerable<Document> docToValidates)
        {
            var stringBuilder = new StringBuilder();

            foreach (var doc in docToValidates)
            {
                stringBuilder.Append($"{Environment.NewLine}{doc?.FileName}:{doc?.IdDocument}");
            }

            return stringBuilder.ToString();
        }
    }
}
