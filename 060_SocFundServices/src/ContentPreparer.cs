/*
 * Prepares Social Fund document content by binding the shared preparer base to SocFundDocFlow and
 * SocFundTransInfo. The class only passes its dependencies on and names the department it
 * supports.
 */
using System;
using CommonHandler.Interface.ContentLoader;
using Db.Interfaces.Entities.MainDb.DocFlows.SocFund;
using Db.Interfaces.MainDb.Base;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.DocumentsProcessor;
using Helper.Interfaces.Zip;
using Microsoft.Extensions.Logging;
using Services.Shared.Generics;
using TempFldOperator.Interfaces;

namespace SocFund.Services
{
    /// <summary>
    /// Подготовка контента документов Соцфонда
    /// </summary>
    public class ContentPreparer : ContentPreparerBase<SocFundDocFlow, SocFundTransInfo>
    {
        /// <summary>
        /// Forwards all eight dependencies to the base in the order they are taken.
        /// </summary>
        public ContentPreparer(
            ILogger<ContentPreparer> logger,
            ICommonPackageExtractor packageExtractor,
            IServiceProvider serviceProvider,
            IZipOperator zipOperator,
            ITempFldOperator tempFldOperator,
            ITransactionsRepo<SocFundDocFlow, SocFundTransInfo> transactionsRepo,
            IDocumentContentManagerAdapter documentContentManagerAdapter,
            IDocFlowsRepo<SocFundDocFlow> docFlowsRepo)
            : base(logger, packageExtractor, serviceProvider, zipOperator, tempFldOperator, transactionsRepo,
                documentContentManagerAdapter, docFlowsRepo)
        {
        }

        /// <summary>
        /// The property is typed by the abstract DepartmentType of ZalneTro.Abstractions, while the
        /// value is the Pfr member from ZalneTro.Departments.
        /// </summary>
        protected override ZalneTro.Abstractions.Abstract.DepartmentType SupportDepartmentType => ZalneTro.Departments.DepartmentType.Pfr;
    }
}
