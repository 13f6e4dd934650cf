/*
 * Adapts the shared content pre-fetch pipeline to RPN document flows. The constructor passes every
 * dependency to ContentPreFetcherBase unchanged. The overrides supply the department identity, the
 * metadata table attached to generated content, and the PDF file name and relative URL of the
 * document-flow state visualization. All data comes from the RpnDocFlow entity and the web app
 * config, so nothing is stored between calls.
 */
using CommonHandler.Interface.ContentLoader;
using CommonHandler.Interface.DocCircInfo;
using Common.Interfaces.MkDictionary;
using Common.ProgressEdo.Interfaces;
using Config.Interfaces;
using Db.Interfaces.Entities.MainDb.DocFlows.Rpn;
using Db.Interfaces.MainDb.Base;
using Db.Interfaces.MainDb.Repo.Common;
using Db.Interfaces.PoADb.Repo;
using EdoHandler.Regulations.Interfaces.Handlers.MkResult;
using MK.Interface;
using Microsoft.Extensions.Logging;
using Services.Shared.Generics;
using Services.Shared.Interfaces;
using Services.Shared.Interfaces.Generics;
using Services.Shared.Models;
using System;
using System.Collections.Generic;
using Helper.Interfaces.Zip;
using TempFldOperator.Interfaces;
using ZalneTro.Departments;

namespace Rpn.Services
{
    public class ContentPreFetcher : ContentPreFetcherBase<RpnDocFlow, RpnTransInfo>
    {
        public ContentPreFetcher(
            ICertLoader certLoader,
            ITempFldOperator tempFldOperator,
            IPackageFileExtractor packageFileExtractor,
            IMk mk,
            IContentPreparer<RpnDocFlow> contentPreparer,
            IDocCircInfoGenerator docCircInfoGenerator,
            IWebAppConfig webAppConfig,
            ITransactionsRepo<RpnDocFlow, RpnTransInfo> transactionsRepo,
            IDocFlowsRepo<RpnDocFlow> docFlowsRepo,
            ILegalPersonRepo legalPersonRepo,
            INaturalPersonRepo naturalPersonRepo,
            IMkVisualizationBuilder mkVisualizationBuilder,
            IProgressFactory progressFactory,
            IAdditionalDocInfoCreatorFactory additionalDocInfoCreatorFactory,
            IBoxesRepo boxesRepo)
            : base(certLoader, tempFldOperator, packageFileExtractor, mk, contentPreparer, docCircInfoGenerator,
                webAppConfig, transactionsRepo, docFlowsRepo, legalPersonRepo, naturalPersonRepo, mkVisualizationBuilder,
                progressFactory, boxesRepo, additionalDocInfoCreatorFactory)
        {
        }

        /// <summary>
        /// The department enum and the lower-case "rpn" name are the two RPN-specific identifiers
        /// the base class reads.
        /// </summary>
        protected override DepartmentType DepartmentType => DepartmentType.Rpn;
        protected override string DepartmentName => "rpn";

        /// <summary>
        /// Builds label-to-value pairs from the document flow's id, KND, name, format version and
        /// reporting year, plus the product description from config. Each indexer assignment on a
        /// new dictionary adds one key, so all six labels are always present even when a value is
        /// null.
        /// </summary>
        protected override Dictionary<string, string> GetAdditionalData(IWebAppConfig config, RpnDocFlow docFlow)
        {
            return new Dictionary<string, string>
            {
                ["Идентификатор документооборота"] = docFlow.DocFlowId,
                ["КНД"] = docFlow.Knd,
                ["Наименование"] = docFlow.DocFlowName,
                ["Версия формата"] = docFlow.VersForm,
                ["Дата отчетности"] = docFlow.ReportingYear,
                ["Название программы"] = config.ProductInfo.CommonDesc,
            };
        }

        protected override ContentFetchResult GetContentFetchResult(RpnDocFlow docFlow, Guid guid)
        {
            var result = new ContentFetchResult();
            // The name joins KND and document-flow name with a hyphen, so Knd "123" and
            // DocFlowName "Report" give "Состояние документооборота 123-Report.pdf".
            result.FileName = $"Состояние документооборота {docFlow.Knd}-{docFlow.DocFlowName}.pdf";
            // The relative path carries the caller's guid followed by the entity's database Id,
            // not its DocFlowId.
            result.LoadedUrlPart = $"api/rpn/docflowStateVisualization/{guid}/{docFlow.Id}";
            
            return result;
        }

        
    }
}
