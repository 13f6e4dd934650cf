/*
 * Specializes the shared content preparer for RPN transactions. It declares the supported
 * department and turns each document's content into a detached stream through the inherited
 * DocumentContentManager, keeping the caller's file name.
 */
using System.IO;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Services.Shared.Generics;
using System;
using CommonHandler.Interface.ContentLoader;
using Db.Interfaces.Entities.MainDb.DocFlows.Rpn;
using Db.Interfaces.MainDb.Base;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.DocumentsProcessor;
using EdoHandler.MessageHandler.Models;
using Helper.Interfaces.Zip;
using TempFldOperator.Interfaces;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Departments;

namespace Rpn.Services
{
    public class ContentPreparer : ContentPreparerBase<RpnDocFlow, RpnTransInfo>
    {
        public ContentPreparer(
            ILogger<ContentPreparer> logger,
            ICommonPackageExtractor packageExtractor,
            IServiceProvider serviceProvider,
            IZipOperator zipOperator,
            ITempFldOperator tempFldOperator,
            ITransactionsRepo<RpnDocFlow, RpnTransInfo> transactionsRepo,
            IDocumentContentManagerAdapter documentContentManagerAdapter,
            IDocFlowsRepo<RpnDocFlow> docFlowsRepo)
            : base(logger, packageExtractor, serviceProvider, zipOperator, tempFldOperator, transactionsRepo,
                documentContentManagerAdapter, docFlowsRepo)
        {
        }

        /// <summary>
        /// Both imported namespaces define a DepartmentType, so the property type and its value are
        /// fully qualified to avoid an ambiguous reference.
        /// </summary>
        protected override ZalneTro.Abstractions.Abstract.DepartmentType SupportDepartmentType => ZalneTro.Departments.DepartmentType.Rpn;

        /// <summary>
        /// The returned name is the input FileName unchanged. The returned stream is what
        /// GetDetachStreamAsync produces from the input stream, given the transaction type and
        /// document type.
        /// </summary>
        protected override async Task<(string fileName, Stream stream)> GetDocumentContentAsync(
            DocumentContentParams signDetacherParams)
        {
            var stream = signDetacherParams.FileName;

            var file = await DocumentContentManager.GetDetachStreamAsync(
                signDetacherParams.TransactionType,
                signDetacherParams.DocumentType,
                signDetacherParams.Stream);

            return (stream, file);
        }
    }
}
