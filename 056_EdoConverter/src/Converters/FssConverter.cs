/*
 * Adapts the generic replacement converter to the FSS department by binding FssDocFlow and
 * FssTable and supplying, per flow type, the transactions that expect an answer. It excludes the
 * MessageRequest flow from conversion. After a conversion it copies the source record's folder
 * onto the converted doc flow. The answer map is built once in the constructor and only read
 * afterwards. Emails are ordered by an EmailComparer seeded from MainDocuments, here the single
 * code 1.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Db.Interfaces.Common;
using Db.Interfaces.Entities.MainDb.Common;
using Db.Interfaces.Entities.MainDb.DocFlows.Fss;
using Db.Interfaces.Entities.MainDb.Fss;
using Db.Interfaces.MainDb.Base;
using EdoConverter.Base;
using EdoConverter.Helpers;
using EdoConverter.Interfaces;
using EdoHandler.MessageHandler.Interface.DbDowFlowAdapterManagers;
using EdoHandler.MessageHandler.Preparer;
using EdoHandler.Regulations.Interfaces.Factories.Handlers;
using EdoHandler.Regulations.Interfaces.Handlers.MkResult;
using EdoHandler.Regulations.Interfaces.Handlers.UserRequests;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container;
using ZalneTro.Departments;
using DocFlow = ZalneTro.Departments.FSS.DocFlow;
using Microsoft.Extensions.Logging;
using DepartmentType = ZalneTro.Abstractions.Abstract.DepartmentType;

namespace EdoConverter.Converters
{
    public class FssConverter :
        EdoConverterBaseReplacement<FssDocFlow, FssTable>
    {
        /// <summary>
        /// Maps a flow type to its answer-expecting transaction types for Report, RequestSickLeave,
        /// ConfirmationOfTheMainEconomicActivity and SickLeave. It is not modified after
        /// construction.
        /// </summary>
        private readonly IDictionary<DocFlowType, ICollection<TransactionType>> _transactionsWithAnswer;

        public FssConverter(
            ILogger<FssConverter> logger,
            IConverterDataService dataService,
            IContainerLoader loader,
            IMkResultBuilder mkResultBuilder,
            IDbTransactionAdapterFactory transactionAdapterFactory,
            IDbDocFlowsAdapterFactory docFlowsAdapterFactory,
            IDocFlowsRepo<FssDocFlow> docFlowRepo,
            IDirectionInfoGeneratorFactory directionInfoGeneratorFactory,
            IDbDocFlowTransactionManagerFactory dbDocFlowTransactionManagerFactory,
            ITransactionDocumentsContentReplaceService transactionDocumentsContentReplaceService)
            : base(
                logger,
                dataService,
                loader,
                mkResultBuilder,
                transactionAdapterFactory,
                docFlowsAdapterFactory,
                docFlowRepo,
                directionInfoGeneratorFactory,
                dbDocFlowTransactionManagerFactory,
                transactionDocumentsContentReplaceService)
        {
            _transactionsWithAnswer = new Dictionary<DocFlowType, ICollection<TransactionType>>
            {
                [DocFlow.DocFlowType.Report] = new List<TransactionType>
                {
                    DocFlow.Report.TransactionType.DownloadNotice,
                    DocFlow.Report.TransactionType.DownloadResult,
                },

                [DocFlow.DocFlowType.RequestSickLeave] = new List<TransactionType>
                {
                    DocFlow.RequestSickLeave.TransactionType.ResultOfRequestELN,
                },

                [DocFlow.DocFlowType.ConfirmationOfTheMainEconomicActivity] = new List<TransactionType>
                {
                    DocFlow.ConfirmationOfTheMainEconomicActivity.TransactionType.DownloadQuittance,
                    DocFlow.ConfirmationOfTheMainEconomicActivity.TransactionType.ProcessingNotice,
                    DocFlow.ConfirmationOfTheMainEconomicActivity.TransactionType.ResultOfRequestPOVED,
                },

                [DocFlow.DocFlowType.SickLeave] = new List<TransactionType>
                {
                    DocFlow.SickLeave.TransactionType.ResultOfAcceptanceInformation,
                },
            };
        }

        /// <summary>
        /// The single main document code passed to EmailComparer; a new array is allocated on each
        /// read.
        /// </summary>
        public override int[] MainDocuments => new[] { 1 };

        protected override DepartmentType DepartmentType => DepartmentType.Fss;

        protected override string GetBoxName(FssTable entity) => entity.BoxName;

        protected override bool DocFlowExceptConvert(DocFlowType docFlowType)
        {
            // True only for MessageRequest, so that is the one flow type excluded here; every
            // other flow type yields false.
            return docFlowType == DocFlow.DocFlowType.MessageRequest;
        }

        protected override async Task AfterConvertHandlerAsync<TEntityOld>(IContainer container, TEntityOld item,
            string boxName)
        {
            // A folder value of 10 leaves the stored folder as it is, while any other value, for
            // example 3, is written to the doc flow below.
            if (item.Folder == 10)
            {
                return;
            }

            // The doc flow is located by the id and type from the container's package, with the
            // type cast to int, and is scoped to the box name passed in.
            await DocFlowRepo.UpdateFolderId(container.Package.DocFlowId, (int)container.Package.DocFlowType, item.Folder, boxName);
        }

        protected override ICollection<TransactionType> GetTransactionsWithAnswer(DocFlowType docFlowType)
        {
            // Flow types missing from the map, MessageRequest among them, get a new empty list
            // instead of null.
            if (!_transactionsWithAnswer.ContainsKey(docFlowType))
            {
                return Enumerable.Empty<TransactionType>().ToList();
            }
            // The stored list instance is returned directly and is therefore shared between
            // callers.
            return _transactionsWithAnswer[docFlowType];
        }

        protected override ICollection<Emails> OrderEmails(ICollection<Emails> emails)
        {
            // Orders with the comparer and returns a new list; the input collection itself is not
            // reordered.
            return emails.OrderBy(x => x, new EmailComparer(MainDocuments)).ToList();
        }
    }
}
