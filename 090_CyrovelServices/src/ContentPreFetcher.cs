/*
 * Supplies the Cyrovel values that ContentPreFetcherBase needs to build a doc flow state PDF: the
 * department type and name, a table of labelled doc flow fields for the document, and the download
 * file name and URL. Every collaborator goes straight to the base. The overrides only read the doc
 * flow and config they are given and keep no state of their own.
 */
using System.Collections.Generic;
using CommonHandler.Interface.ContentLoader;
using CommonHandler.Interface.DocCircInfo;
using Common.ProgressEdo.Interfaces;
using Config.Interfaces;
using Db.Interfaces.Entities.MainDb.DocFlows.Cyrovel;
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

namespace Cyrovel.Services
{
    /// <summary>
    /// Cyrovel binding of the shared pre-fetcher, supplying department identity, PDF extra data and
    /// the result name and path.
    /// </summary>
    public class ContentPreFetcher : ContentPreFetcherBase<CyrovelDocFlow, CyrovelTransInfo>
    {
        /// <summary>
        /// The base takes boxesRepo before additionalDocInfoCreatorFactory, which is the reverse of
        /// the order here, so a change to either signature must keep the base call matching.
        /// </summary>
        public ContentPreFetcher(ICertLoader certLoader, 
            ITempFldOperator tempFldOperator, 
            IPackageFileExtractor packageFileExtractor, 
            IMk mk, 
            IContentPreparer<CyrovelDocFlow> contentPreparer,
            IDocCircInfoGenerator docCircInfoGenerator, 
            IWebAppConfig webAppConfig, 
            ITransactionsRepo<CyrovelDocFlow, CyrovelTransInfo> transactionsRepo, 
            IDocFlowsRepo<CyrovelDocFlow> docFlowsRepo,
            ILegalPersonRepo legalPersonRepo, 
            INaturalPersonRepo naturalPersonRepo, 
            IMkVisualizationBuilder mkVisualizationBuilder, 
            IProgressFactory progressFactory,
            IAdditionalDocInfoCreatorFactory additionalDocInfoCreatorFactory,
            IBoxesRepo boxesRepo) :
            base(certLoader, tempFldOperator, packageFileExtractor, mk, contentPreparer, docCircInfoGenerator,
                webAppConfig, transactionsRepo, docFlowsRepo, legalPersonRepo, naturalPersonRepo, mkVisualizationBuilder,
                progressFactory, boxesRepo, additionalDocInfoCreatorFactory)
        {
        }


        /// <summary>
        /// Used with DepartmentName so the base can identify Cyrovel. DocFlowShortInfoCollector
        /// gives the same department a different name.
        /// </summary>
        protected override DepartmentType DepartmentType => DepartmentType.Cyrovel;
        /// <summary>
        /// Lower-case Latin name. It matches the "cyrovel" segment that GetContentFetchResult puts
        /// in the URL.
        /// </summary>
        protected override string DepartmentName => "cyrovel";

        /// <summary>
        /// Russian labels map to the doc flow id, name, format version, reporting year and the
        /// product description from config. The keys are distinct literals, so the initializer
        /// never meets a duplicate key.
        /// </summary>
        protected override Dictionary<string, string> GetAdditionalData(
            IWebAppConfig config,
            CyrovelDocFlow docFlow)=>
            new Dictionary<string, string>
            {
                {"Идентификатор документооборота", docFlow.DocFlowId},
                {"Наименование", docFlow.DocFlowName},
                {"Версия формата", docFlow.VersForm},
                {"Дата отчетности", docFlow.ReportingYear},
                {"Название программы", config.ProductInfo.CommonDesc}
            };

        /// <summary>
        /// The file name is built by concatenation, so a DocFlowName of "Q1" gives "Состояние
        /// документооборота-Q1.pdf". A null name gives "Состояние документооборота-.pdf".
        /// </summary>
        protected override ContentFetchResult GetContentFetchResult(CyrovelDocFlow docFlow, System.Guid guid)
        {
            // The guid is formatted with its default hyphenated form and followed by the entity
            // Id, for example api/cyrovel/docflowStateVisualization/1b4e...-.../42.
            return new ContentFetchResult
            {
                FileName = "Состояние документооборота-" + docFlow.DocFlowName + ".pdf",
                LoadedUrlPart = $"api/cyrovel/docflowStateVisualization/{guid}/{docFlow.Id}"
            };
            
        }
    }
}
