/*
 * Adapts the generic replacement converter to the Cyrovel department by binding the CyrovelDocFlow
 * and Stat entity types, the department type and the box name source. The base class calls these
 * overrides. The only state is a map of transactions that expect an answer, built once in the
 * constructor and read by GetTransactionsWithAnswer. Emails are ordered with an EmailComparer
 * seeded from MainDocuments, and nothing extra happens after a conversion.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Db.Interfaces.Common;
using Db.Interfaces.Entities.MainDb.Common;
using Db.Interfaces.Entities.MainDb.DocFlows.Cyrovel;
using Db.Interfaces.Entities.MainDb.OldStat;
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
using DocFlow = ZalneTro.Departments.CYROVEL.DocFlow;
using Microsoft.Extensions.Logging;
using DepartmentType = ZalneTro.Abstractions.Abstract.DepartmentType;

namespace EdoConverter.Converters
{
    /// <summary>
    /// Конвертер Соц Стат
    /// </summary>
    public class CyrovelConverter : EdoConverterBaseReplacement<CyrovelDocFlow, Stat>
    {
        /// <summary>
        /// Maps a doc flow type to the transaction types that expect an answer. It is filled once
        /// in the constructor and not changed afterwards, so it covers only Report and
        /// LetterRespondent.
        /// </summary>
        private readonly IDictionary<DocFlowType, ICollection<TransactionType>> _transactionsWithAnswer;

        public CyrovelConverter(
            ILogger<CyrovelConverter> logger,
            IConverterDataService dataService,
            IContainerLoader loader,
            IMkResultBuilder mkResultBuilder,
            IDbTransactionAdapterFactory transactionAdapterFactory,
            IDbDocFlowsAdapterFactory docFlowsAdapterFactory,
            IDocFlowsRepo<CyrovelDocFlow> docFlowRepo,
            IDirectionInfoGeneratorFactory directionInfoGeneratorFactory,
            IDbDocFlowTransactionManagerFactory dbDocFlowTransactionManagerFactory,
            ITransactionDocumentsContentReplaceService transactionDocumentsContentReplaceService)
            : base(logger, dataService, loader,
                mkResultBuilder, transactionAdapterFactory,
                docFlowsAdapterFactory, docFlowRepo, directionInfoGeneratorFactory,
                dbDocFlowTransactionManagerFactory, transactionDocumentsContentReplaceService)
        {
            //Транзакции на входящие документы, ожидающие ответ
            _transactionsWithAnswer = new Dictionary<DocFlowType, ICollection<TransactionType>>
            {
                [DocFlow.DocFlowType.Report] = new List<TransactionType>
                {
                    DocFlow.Report.TransactionType.Confirmation,
                    DocFlow.Report.TransactionType.Protocol,
                },

                [DocFlow.DocFlowType.LetterRespondent] = new List<TransactionType>
                {
                    DocFlow.LetterRespondent.TransactionType.Confirmation,
                },
            };
        }

        /// <summary>
        /// Document type codes handed to EmailComparer. The property builds a fresh array on every
        /// read, so no caller receives a shared instance.
        /// </summary>
        public override int[] MainDocuments => new[]
        {
            (int) DocsType.NoticeReceipt,
            (int) DocsType.DeliveryReceipt,
            (int) DocsType.PrimaryReport,
            (int) DocsType.CorrectionReport,
            (int) DocsType.ReceiptOperatorNotification
        };

        protected override ICollection<Emails> OrderEmails(ICollection<Emails> emails)
        {
            // Sorts with the comparer and materialises the result into a new list, leaving the
            // passed collection in its original order.
            return emails.OrderBy(x => x, new EmailComparer(MainDocuments)).ToList();
        }

        protected override DepartmentType DepartmentType => DepartmentType.Cyrovel;

        protected override ICollection<TransactionType> GetTransactionsWithAnswer(DocFlowType docFlowType)
        {
            // Flow types absent from the map, such as any flow other than Report or
            // LetterRespondent, get a fresh empty list rather than null.
            if (!_transactionsWithAnswer.ContainsKey(docFlowType))
            {
                return Enumerable.Empty<TransactionType>().ToList();
            }
            // Returns the list instance stored in the map itself, so every caller asking for the
            // same flow type shares that one list.
            return _transactionsWithAnswer[docFlowType];
        }

        protected override string GetBoxName(Stat entity) => entity.BoxName;

        /// <summary>
        /// Nothing follows a conversion for this department; an already completed task satisfies
        /// the asynchronous signature.
        /// </summary>
        protected override Task AfterConvertHandlerAsync<TEntityOld>(IContainer container, TEntityOld item, string boxName)
        {
            return Task.CompletedTask;
        }
    }
}
