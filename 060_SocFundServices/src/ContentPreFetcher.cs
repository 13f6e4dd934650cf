/*
 * Fetches Social Fund document flow content by binding the shared prefetcher base to
 * SocFundDocFlow and SocFundTransInfo. The class supplies only what differs per department: the
 * department type and name, the labelled extra values of a flow, and the name and link of the
 * flow-state PDF. Everything else, including the use of its fifteen dependencies, stays in the
 * base.
 */
using System;
using System.Collections.Generic;
using CommonHandler.Interface.ContentLoader;
using CommonHandler.Interface.DocCircInfo;
using Common.ProgressEdo.Interfaces;
using Config.Interfaces;
using Db.Interfaces.Entities.MainDb.DocFlows.SocFund;
using Db.Interfaces.MainDb.Base;
using Db.Interfaces.MainDb.Repo.Common;
using Db.Interfaces.PoADb.Repo;
using EdoHandler.Regulations.Interfaces.Handlers.MkResult;
using MK.Interface;
using Services.Shared.Generics;
using Services.Shared.Interfaces.Generics;
using Services.Shared.Models;
using TempFldOperator.Interfaces;
using ZalneTro.Departments;

namespace SocFund.Services
{
    /// <summary>
    /// Получение контента документооборотов Соцфонда; ссылки ведут на api/socfund
    /// </summary>
    public class ContentPreFetcher : ContentPreFetcherBase<SocFundDocFlow, SocFundTransInfo>
    {
        /// <summary>
        /// Forwards all fifteen dependencies to the base; boxesRepo goes before
        /// additionalDocInfoCreatorFactory in the base call, the reverse of their order here.
        /// </summary>
        public ContentPreFetcher(
            ICertLoader certLoader,
            ITempFldOperator tempFldOperator,
            IPackageFileExtractor packageFileExtractor,
            IMk mk,
            IContentPreparer<SocFundDocFlow> contentPreparer,
            IDocCircInfoGenerator docCircInfoGenerator,
            IWebAppConfig webAppConfig,
            ITransactionsRepo<SocFundDocFlow, SocFundTransInfo> transactionsRepo,
            IDocFlowsRepo<SocFundDocFlow> docFlowsRepo,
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
        /// Social Fund flows use the Pfr department type, the same one ContentPreparer reports.
        /// </summary>
        protected override DepartmentType DepartmentType => DepartmentType.Pfr;

        /// <summary>
        /// Lower-case name that matches the api/socfund path built in GetContentFetchResult.
        /// </summary>
        protected override string DepartmentName => "socfund";

        /// <summary>
        /// Returns the flow id, name, RNS and reporting year from the flow, plus the product's
        /// common description from the config; the keys are Russian labels, so renaming a key
        /// changes its label.
        /// </summary>
        protected override Dictionary<string, string> GetAdditionalData(IWebAppConfig config, SocFundDocFlow docFlow) =>
            new Dictionary<string, string>
            {
                ["Идентификатор документооборота"] = docFlow.DocFlowId,
                ["Наименование"] = docFlow.DocFlowName,
                ["РНС"] = docFlow.Rns,
                ["Дата отчетности"] = docFlow.ReportingYear,
                ["Название программы"] = config.ProductInfo.CommonDesc
            };

        /// <summary>
        /// The PDF is named after the flow name, and the link uses the given guid and the flow's Id
        /// property rather than DocFlowId; e.g. guid g and Id 42 give
        /// api/socfund/docflowStateVisualization/g/42.
        /// </summary>
        protected override ContentFetchResult GetContentFetchResult(SocFundDocFlow docFlow, Guid guid) =>
            new ContentFetchResult
            {
                FileName = $"Состояние документооборота-{docFlow.DocFlowName}.pdf",
                LoadedUrlPart = $"api/socfund/docflowStateVisualization/{guid}/{docFlow.Id}"
            };
    }
}
