/*
 * Builds a short summary of one document flow for display and marks that flow as read. The public
 * load method fetches the flow by id together with its transactions and its group. It fills the
 * sender, recipient and document type, lets a subclass add its own fields, and builds
 * per-transaction states. If a matching error flow exists, its state is laid over the result. The
 * order matters because the error step searches the transaction states built just before it.
 * Subclasses supply the department type, the error flow type and the group list, and may override
 * the department code, derived info and progress hooks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CommonHandler.Interface.Exception;
using Db.Interfaces.Entities.MainDb.DocFlows;
using Db.Interfaces.MainDb.Base;
using EdoHandler.Regulations.Models.Common;
using EdoHandler.Regulations.Enums.Abstracts;
using EdoHandler.Regulations.Enums.Extensions;
using Microsoft.Extensions.Logging;
using Services.Shared.Interfaces;
using Services.Shared.Models;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Extensions.Regulations;
using ZalneTro.Departments;
using Common.ProgressEdo;
using Common.ProgressEdo.Interfaces;

namespace Services.Shared
{
    public abstract class DocFlowShortInfoCollectorBase<TDocFlow, TTransInfo, TGroups, TModelShortInfo>
        : IDocFlowShortInfoCollector<TDocFlow>
        where TDocFlow : DocFlowBase
        where TTransInfo : TransInfoBase<TDocFlow>
        where TGroups : GroupType<TGroups>
        where TModelShortInfo : DocFlowShortInfo, new()
    {
        /// <summary>
        /// When false, the department code is left out of the party name, so "Name 123" becomes
        /// just "Name".
        /// </summary>
        protected virtual bool IncludeDepartmentCode => true;

        protected readonly IDocFlowsRepo<TDocFlow> DocFlowsRepo;
        private readonly ILogger<DocFlowShortInfoCollectorBase<TDocFlow, TTransInfo, TGroups, TModelShortInfo>> _logger;
        private readonly IMessagePreparer _messagePreparer;
        protected readonly ITransactionsRepo<TDocFlow, TTransInfo> TransactionsRepo;
        protected readonly ITransactionOrderFactory TransactionOrderFactory;
        protected readonly IProgressFactory ProgressFactory;

        protected abstract ZalneTro.Departments.DepartmentType DepartmentType { get; }
        protected abstract DocFlowType ErrorDocFlowType { get; }
        protected abstract List<TGroups> GetGroupsItems();

        /// <summary>
        /// Evaluated on every access, and throws ArgumentNullException whenever DepartmentType.Name
        /// is null.
        /// </summary>
        protected virtual string DepartmentName => DepartmentType.Name ?? throw new ArgumentNullException(nameof(DepartmentType.Name));

        protected DocFlowShortInfoCollectorBase(ILogger<DocFlowShortInfoCollectorBase<TDocFlow, TTransInfo, TGroups, TModelShortInfo>> logger,
                    IMessagePreparer messagePreparer,
                    ITransactionsRepo<TDocFlow, TTransInfo> transactionsRepo,
                    IDocFlowsRepo<TDocFlow> docFlowsRepo,
                    ITransactionOrderFactory transactionOrderFactory,
                    IProgressFactory progressFactory)
        {
            _logger = logger;
            _messagePreparer = messagePreparer;
            TransactionsRepo = transactionsRepo;
            DocFlowsRepo = docFlowsRepo;
            TransactionOrderFactory = transactionOrderFactory;
            ProgressFactory = progressFactory;
        }        

        /// <summary>
        /// Throws DocFlowNotFoundException when no flow has this id. Otherwise it writes to the
        /// database, because the flow's IsRead flag is set and saved before the summary is
        /// returned.
        /// </summary>
        public async Task<DocFlowShortInfo> LoadDocFlowShortInfo(long docFlowId)
        {
            _logger.LogTrace($"Пытаемся получить информацию по ДО с id [{docFlowId}]!");
            var docFlow = await DocFlowsRepo.GetFirstWhereAsync(q => q.Id == docFlowId);

            if (docFlow == null)
            {
                throw new DocFlowNotFoundException($"По заданному id не найдено ДО [{docFlowId}]");
            }

            var trans = await TransactionsRepo.FindAllByWhereAsync(q => q.DocFlowId == docFlowId);

            // A GroupId with no matching group leaves DocumentType as an empty string instead of
            // failing.
            var group = GetGroupsItems().FirstOrDefault(q => q.Value == docFlow.GroupId);

            var resObject = new TModelShortInfo
            {
                Id = docFlow.Id,
                IsRead = true,
                GroupId = docFlow.GroupId,
                Date = docFlow.SendDate,
                DocFlowName = docFlow.DocFlowName,
                DocumentType = group == null ? "" : group.UserVisibleName,
            };

            var code = IncludeDepartmentCode ? docFlow.DepartmentCode : "";
            // Trim drops the trailing space left by an empty code, so "Name " becomes "Name".
            var name = $"{DepartmentName} {code}".Trim();

            // Outgoing flows put the department name in To and the organisation in From; every
            // other flow type swaps them.
            if (DepartmentType.ParseDocFlowType(docFlow.DocFlowType).IsOut)
            {
                resObject.To = name;
                resObject.From = docFlow.OrgName;
            }
            else
            {
                resObject.From = name;
                resObject.To = docFlow.OrgName;
            }

            // This hook runs before progress is built, so an override sees the summary without
            // TransStates or a progress-based Message.
            await AddDerivedInfo(docFlow, resObject);
            
            // This must come before the error step, which looks for a NotDefined entry in the
            // TransStates filled here.
            BuildProgress(docFlow, trans, resObject);

            // The error flow is matched by the string DocFlowId and BoxName, not by the numeric Id
            // used above.
            await AppendErrMsgToResObjIfExists(resObject, docFlow.DocFlowId, docFlow.BoxName);

            // The read flag is set only after every earlier step succeeds, so an exception leaves
            // the stored flow unread.
            docFlow.IsRead = true;

            await DocFlowsRepo.UpdateAsync(docFlow);

            return resObject;
        }

        /// <summary>
        /// The default does nothing. Subclasses override it to copy extra fields from their own
        /// flow type.
        /// </summary>
        protected virtual async Task AddDerivedInfo(TDocFlow docFlow, TModelShortInfo resObject) { }

        private async Task AppendErrMsgToResObjIfExists(DocFlowShortInfo resObj, string docFlowId, string boxName)
        {
            // This is a synchronous query on the DbSet. SingleOrDefault throws if more than one
            // error flow shares the same DocFlowId, type and box.
            var errorMessageDocFlow = DocFlowsRepo.DbSet.SingleOrDefault(
                q =>
                    q.DocFlowId == docFlowId &&
                    q.DocFlowType == ErrorDocFlowType.GetCode() &&
                    q.BoxName == boxName);

            if (errorMessageDocFlow == null)
            {
                return;
            }

            var transInfo = DepartmentType.PrepareTransViewInfo(errorMessageDocFlow.DocFlowType);

            var currentProgress = ProgressFactory.CreateProgress(errorMessageDocFlow.Progress);

            //Для создания информации о ф/ф в разрезе тела ошибки нам необходимо установить информацию о последнем транзакционном статусе

            var progress = resObj.TransStates;

            // Only the first NotDefined state is replaced. If none exists, the message and common
            // state keep the values BuildProgress gave them.
            var unknownState = progress
                .FirstOrDefault(q => q.TransactionState == Common.Interfaces.Enums.DocFlowState.NotDefined);

            if (unknownState == null)
            {
                return;
            }

            var trans = await TransactionsRepo.FindAllByWhereAsync(q => q.DocFlowId == errorMessageDocFlow.Id);

            // Same rule as in BuildProgress, but applied to the error flow's transactions. When a
            // match is found, it overwrites the earlier message.
            var lastTrans = trans.OrderBy(q => q.TransCode).LastOrDefault(q => !string.IsNullOrEmpty(q.MessageInfo));

            if (lastTrans != null)
            {
                resObj.Message = _messagePreparer.PrepareMessageInfo(lastTrans.MessageInfo);
            }

            //Устанавливаем состояние ф/ф в разрезе ошибки
            unknownState.TransactionState = currentProgress.TransStates.First(q => q.TransCode == transInfo.Single().TransCode).TransactionState;
            // Single throws unless the error flow type yields exactly one view entry. First, in
            // the line above, throws if the error progress has no state for that code.
            unknownState.DisplayName = transInfo.Single().DisplayName;
            // The summary's overall state is replaced by the error flow's state, not the state
            // taken from the main progress.
            resObj.DocFlowCommonState = errorMessageDocFlow.DocFlowState;
        }

        /// <summary>
        /// Turns the stored progress and the transaction rows into one visible TransState per view
        /// entry, then reorders them for the department.
        /// </summary>
        protected virtual void BuildProgress(TDocFlow docFlow, List<TTransInfo> trans, DocFlowShortInfo resObject)
        {
            var progress = ProgressFactory.CreateProgress(docFlow.Progress);

            var displayInfo = DepartmentType.PrepareTransViewInfo(docFlow.DocFlowType);

            // For example, with codes 1, 2 and 3 where code 3 has an empty MessageInfo, the
            // message comes from code 2.
            var lastTrans = trans.OrderBy(q => q.TransCode)
                                  .LastOrDefault(q => !string.IsNullOrEmpty(q.MessageInfo));

            if (lastTrans != null)
            {
                resObject.Message = _messagePreparer.PrepareMessageInfo(lastTrans.MessageInfo);
            }

            resObject.DocFlowCommonState = progress.DocFlowCommonState;

            //инициализируем список состояний по транзакциям
            var transStates = new List<TransState>();

            // The view entries decide which states appear. An entry without a progress state keeps
            // the default TransactionState, and one without a transaction row keeps the default
            // Date.
            foreach (var transViewInfo in displayInfo)
            {
                //если мы получаем транзакцию, информация о которой находится в списке, к скрытию, переходим к следующей итерации
                if (transViewInfo.IsHideForUser)
                {
                    continue;
                }

                //получаем информацию о транзакции
                var currentTrans = trans.FirstOrDefault(q => q.TransCode == transViewInfo.TransCode);

                //получаем состояние транзакции.
                var state = progress.TransStates.FirstOrDefault(q => q.TransCode == transViewInfo.TransCode);

                //создаём объект состояния и заполняем его значениями.
                var transState = new TransState { DisplayName = transViewInfo.DisplayName, TransCode = transViewInfo.TransCode };

                //если мы смогли получить информацию о состоянии транзакции, устанавливаем состояние транзакции в объекте
                if (state != null)
                {
                    transState.TransactionState = state.TransactionState;
                }

                //если мы смогли получить информацию о транзакции, устанавливаем её дату.
                if (currentTrans != null)
                {
                    transState.Date = currentTrans.Date;
                }

                //добавляем полученную информацию в список состояний.
                transStates.Add(transState);
            }
            // The final order comes from a department-specific strategy keyed by flow type, and
            // its result replaces the list built above.
            var transactionOrder = TransactionOrderFactory.GetTransactionOrder(DepartmentType);
            resObject.TransStates = transactionOrder.Order(docFlow.DocFlowType, transStates);
        }
    }
}
