/*
 * Adapts the shared content preparer to FSS flows by overriding how a single document's content is
 * extracted. Signature detachment is delegated to the base's document content manager, and FSS
 * notices are then passed through the notice loader.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using CommonHandler.Interface.ContentLoader;
using Db.Interfaces.Entities.MainDb.DocFlows.Fss;
using Db.Interfaces.MainDb.Base;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.DocumentsProcessor;
using EdoHandler.MessageHandler.Models;
using Fss.Services.Interfaces;
using Helper.Interfaces.Zip;
using Microsoft.Extensions.Logging;
using Services.Shared.Generics;
using TempFldOperator.Interfaces;
using ZalneTro.Abstractions.Abstract;

namespace Fss.Services
{
    public class ContentPreparer : ContentPreparerBase<FssDocFlow, FssTransInfo>
    {
        private readonly IFssNoticeContentLoader _fssNoticeContentLoader;

        public ContentPreparer(
            ILogger<ContentPreparer> logger,
            ICommonPackageExtractor packageExtractor,
            IServiceProvider serviceProvider,
            IZipOperator zipOperator,
            ITempFldOperator tempFldOperator,
            ITransactionsRepo<FssDocFlow, FssTransInfo> transactionsRepo,
            IDocumentContentManagerAdapter documentContentManagerAdapter,
            IDocFlowsRepo<FssDocFlow> docFlowsRepo,
            IFssNoticeContentLoader fssNoticeContentLoader)
            : base(logger,
                packageExtractor,
                serviceProvider,
                zipOperator,
                tempFldOperator,
                transactionsRepo,
                documentContentManagerAdapter,
                docFlowsRepo)
        {
            _fssNoticeContentLoader = fssNoticeContentLoader;
        }

        protected override DepartmentType SupportDepartmentType => ZalneTro.Departments.DepartmentType.Fss;

        protected override async Task<(string fileName, Stream stream)> GetDocumentContentAsync(
            DocumentContentParams signDetacherParams)
        {
            // Rewrites the name on the params object itself, so anything else holding these params
            // sees the new name as well. For example, report.ef4 becomes report.xml. Replace
            // changes every occurrence in the name, not only the extension.
            signDetacherParams.FileName = signDetacherParams.FileName.Replace("ef4", "xml").Replace("esl", "xml");
            var name = signDetacherParams.FileName;

            // Pairs the renamed file name with the stream that has its signature detached.
            var r = (name,
                await DocumentContentManager.GetDetachStreamAsync(signDetacherParams.TransactionType,
                    signDetacherParams.DocumentType, signDetacherParams.Stream));

            // Only NoticeFSS documents are processed further; for them the renamed file name is
            // dropped and the notice loader supplies both the name and the stream.
            if (signDetacherParams.DocumentType != ZalneTro.Departments.FSS.DocFlow.Notification.DocumentType.NoticeFSS)
            {
                return r;
            }

            return await _fssNoticeContentLoader.GetContent(r.Item2);
        }
    }
}
