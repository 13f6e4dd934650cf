/*
 * Produces a VisualizationResult for one document. BuildAsync wraps the document's content stream
 * in a one-document batch and works inside OperateWithRemove, so the stream is released
 * afterwards. There it tries _mk.Extract and copies the extracted pairs into the batch's checker
 * settings, then calls _mk.Visualize. A failed extraction is only logged, but a failed or empty
 * visualization throws. The JSON text of a successful visualization is deserialized into the
 * returned VisualizationResult.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Common.Interfaces.Exceptions;
using EdoHandler.Regulations.Interfaces.Handlers.MkResult;
using EdoHandler.Regulations.Models.Common;
using MK.Interface;
using MK.Interface.Models.Impl;
using MK.Interface.Models.Impl.VisualizationParams;
using MK.Interface.Models.Result;
using MK.ResultAdapter;
using Microsoft.Extensions.Logging;
using Helper.Static.Common.Serialization;
using OnlineMK.Models.Common.DocumentInfo;
using OnlineMK.Models.Out;
using StreamProvider.Abstraction;
using ZalneTro.Abstractions.Extensions.Regulations;

namespace EdoHandler.Regulations.Handlers.MkResult
{
    internal class MkVisualizationBuilder : MkResultBase, IMkVisualizationBuilder
    {
        private readonly IMk _mk;

        public MkVisualizationBuilder(IMk mk,
            IStreamProvider streamProvider,
            ILogger<MkVisualizationBuilder> logger) : base(streamProvider, logger)
        {
            _mk = mk;
        }
        
        /// <inheritdoc />
        public async Task<VisualizationResult> BuildAsync(VisualizationResultBuildParams visualizationBuildParams)
        {
            var documentBatch = GetDocumentBatch(visualizationBuildParams);
            var validateResult = await OperateWithRemove(documentBatch,
                async docBate =>
                {
                    try
                    {
                        // Only transaction code 1 attempts extraction. Any other code throws here
                        // and lands in the catch below, so the document is visualized without
                        // extracted parameters.
                        if (visualizationBuildParams.TransactionType.GetCode() != 1)
                            throw new Exception($"Извлечение пока что не требуется для не первых транзакций!");
                        
                        var extractResult = await _mk.Extract(documentBatch);
                        CheckResultOfOperate(extractResult);
                        ExtendDocumentBatch(documentBatch, extractResult);
                    }
                    catch (Exception e)
                    {
                        // A failure in extraction, in checking its result or in
                        // ExtendDocumentBatch is only logged as a warning. Visualization still
                        // runs with whatever checker settings the batch holds by then.
                        _logger.LogWarning(e, "Произошла ошибка при извлечении перед визуализацией");
                    }

                    var visualizationResult =
                        await _mk.Visualize(documentBatch, visualizationBuildParams.VisualizationParams);
                    // Unlike extraction, a failed or empty visualization result throws
                    // WebModuleSystemException, which OperateWithRemove logs and rethrows.
                    CheckResultOfOperate(visualizationResult);
                    return visualizationResult;
                },
                "создании VisualizationResult"
            );

            // CheckResultOfOperate has already ensured that MkResult is not empty, so this
            // deserializes the JSON text returned by Visualize.
            return validateResult.MkResult.JsonDeserialize<VisualizationResult>();
        }

        /// <summary>
        /// The transaction type supplies the department, flow and transaction codes of the single
        /// document, and DocumentInfo.Code supplies its document type code.
        /// </summary>
        private DocumentBatch GetDocumentBatch(VisualizationResultBuildParams visualizationBuildParams)
        {
            return new DocumentBatch
            {
                DocsToValidate = new List<Document>
                {
                    new Document
                    {
                        FileName = visualizationBuildParams.DocumentInfo.FileName,
                        IdDocument = _streamProvider.Add(visualizationBuildParams.Content),
                        IdentificationDocInfo = new IdentificationDocInfo()
                        {
                            DepartmentTypeCode = visualizationBuildParams.TransactionType
                                .GetDepartmentType().GetCode(),
                            DocCircTypeCode = visualizationBuildParams.TransactionType.GetDocFlowType().GetCode(),
                            DocTypeCode = visualizationBuildParams.DocumentInfo.Code,
                            TransactionTypeCode = visualizationBuildParams.TransactionType.GetCode()
                        }
                    }
                }
            };
        }

        /// <summary>
        /// Both checks throw the same exception with the same text: the first when IsValidSuccess
        /// is false, the second when MkResult is null or empty.
        /// </summary>
        private void CheckResultOfOperate(IResult resOfExtract)
        {
            if (!resOfExtract.IsValidSuccess)
            {
                throw new WebModuleSystemException($"Ошибка при формировании визуализации [{resOfExtract.ErrorText}] со статусом [{resOfExtract.ValidResultDesc}]");
            }

            if (string.IsNullOrEmpty(resOfExtract.MkResult))
            {
                throw new WebModuleSystemException($"Ошибка при формировании визуализации [{resOfExtract.ErrorText}] со статусом [{resOfExtract.ValidResultDesc}]");
            }
        }

        private void ExtendDocumentBatch(DocumentBatch documentBatch, IResult resOfExtract)
        {
            // Relies on GetDocumentBatch having put exactly one document into the batch.
            var doc = documentBatch.DocsToValidate.First();
            var mkResult = QueueResultAdapter.Parse(resOfExtract);

            // The pairs from the dictionary named after the document's FileName become the
            // document's additional checker parameters, and the main dictionary's pairs become the
            // batch-level ones below.
            doc.CheckersSettings = new()
            {
                AdditionalParams =  mkResult.GetDictionary(doc.FileName).Dictionaries.ConvertAll(
                    q => new OnlineMK.Models.Common.Dict.DictionaryPair
                    {
                        Key = q.Key,
                        Value = q.Value
                    })
            };

            documentBatch.CheckersSettings = new()
            {
                AdditionalParams = mkResult.GetMainDictionary().Dictionaries.ConvertAll(
                    q => new OnlineMK.Models.Common.Dict.DictionaryPair()
                    {
                        Key = q.Key,
                        Value = q.Value
                    }
                )
            };
        }
    }
}
