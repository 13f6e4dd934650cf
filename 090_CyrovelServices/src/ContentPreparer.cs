using CommonHandler.Interface.ContentLoader;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.DocumentsProcessor;
using Microsoft.Extensions.Logging;
using Helper.Interfaces.Zip;
using System;
using Db.Interfaces.Entities.MainDb.DocFlows.Cyrovel;
using Db.Interfaces.MainDb.Base;
using Services.Shared.Generics;
using TempFldOperator.Interfaces;

namespace Cyrovel.Services
{
    /// <summary>
    /// Cyrovel binding of ContentPreparerBase; all preparation logic lives in the base.
    /// </summary>
    public class ContentPreparer : ContentPreparerBase<CyrovelDocFlow, CyrovelTransInfo>
    {
        /// <summary>
        /// The declared type comes from ZalneTro.Abstractions and the value from
        /// ZalneTro.Departments, because the base declares the property with the abstract type.
        /// </summary>
        protected override ZalneTro.Abstractions.Abstract.DepartmentType SupportDepartmentType => ZalneTro.Departments.DepartmentType.Cyrovel;

        /// <summary>
        /// Every dependency is passed to the base in the same order it is declared here.
        /// </summary>
        public ContentPreparer(
            ILogger<ContentPreparer> logger,
            ICommonPackageExtractor packageExtractor,
            IServiceProvider serviceProvider,
            IZipOperator zipOperator,
            ITempFldOperator tempFldOperator,
            ITransactionsRepo<CyrovelDocFlow, CyrovelTransInfo> transactionsRepo,
            IDocumentContentManagerAdapter documentContentManagerAdapter, 
            IDocFlowsRepo<CyrovelDocFlow> docFlowsRepo) : 
            base(logger, 
                packageExtractor, 
                serviceProvider,
                zipOperator, 
                tempFldOperator, 
                transactionsRepo, 
                documentContentManagerAdapter,
                docFlowsRepo)
        {
        }
    }
}
