/*
 * Specializes the shared transaction adapter base for FSS doc flows. Building a transaction record
 * adds the main document code. It hides the record only for a subscription flow's
 * result-of-request transaction whose main document is one of three result types and whose status
 * is RECEIVED, ignoring case. Serializing transaction info stamps the current version first, and
 * state updates load, change and save the transaction by id.
 */
using Db.Interfaces.Entities.MainDb.DocFlows;
using Db.Interfaces.Entities.MainDb.DocFlows.Fss;
using Db.Interfaces.MainDb.Base;
using EdoHandler.Regulations.Models.DbTransAdapterInfo;
using Helper.Static.Common.Serialization;
using MK.ResultAdapter;
using MK.ResultAdapter.Const;
using System;
using System.Linq.Expressions;
using System.Xml.Serialization;
using System.Threading.Tasks;
using Common.Interfaces.Enums;
using Common.Interfaces.Models.DocFlowTrans;
using EdoHandler.Regulations.Interfaces.Handlers.MkResult;
using ZalneTro.Abstractions.Extensions.Regulations;
using ZalneTro.Departments;
using ZalneTro.Departments.FSS;
using ZalneTro.Departments.FSS.DocFlow;
using ZalneTro.Departments.FSS.DocFlow.Subscription;
using DepartmentType = ZalneTro.Abstractions.Abstract.DepartmentType;

namespace EdoHandler.Regulations.Handlers.DbTransactionAdapter
{
    internal class FssDbTransactionAdapter :
        DbTransactionAdapterBase<FssDocFlow, FssTransInfo>
    {
        public FssDbTransactionAdapter(IDocFlowsRepo<FssDocFlow> docFlowsRepo,
            ITransactionsRepo<FssDocFlow, FssTransInfo> transactionsRepo)
            : base(docFlowsRepo, transactionsRepo)
        {
        }

        public override DepartmentType SupportDepartmentType => DepartmentType.Fss;

        /// <summary>
        /// The base builds the record first, then MainDocumentType is copied from the incoming main
        /// document info so the visibility check can read it.
        /// </summary>
        protected override async Task<FssTransInfo> CreateTransInfoAsync(TransInfo transInfo,
            FssDocFlow originalDocFlow, IMkResultAdapter mkResult)
        {
            var transaction = await base.CreateTransInfoAsync(transInfo, originalDocFlow, mkResult);
            transaction.MainDocumentType = transInfo.TransCommonInfo.TransactionInfo.MainDocumentInfo.Code;
            if (!IsVisibleTransaction(transaction, transInfo, originalDocFlow, mkResult))
            {
                // Visibility is only ever cleared here, so records judged visible keep whatever
                // value the base assigned.
                transaction.IsVisible = false;
            }

            return transaction;
        }

        protected override string GetTransactionInfo(DocFlowTransInfo docFlowTransInfo)
        {
            // This sets the version on the caller's object, so the change stays after the call.
            docFlowTransInfo.Version = ActualVersion();

            // If the object is not an FssDocFlowTransInfo, the as cast passes null to the
            // serializer.
            return JsonSerializerHelper.JsonSerialize(docFlowTransInfo as FssDocFlowTransInfo, true);
        }
        
        private bool IsVisibleTransaction(FssTransInfo fssTransInfo, TransInfo transInfo, FssDocFlow? originalDocFlow,
            IMkResultAdapter mkResult)
        {
            // switch (true) with when guards runs as an ordered if chain: the first true guard
            // returns visible, and false is reached only when all five fail, e.g. Subscription
            // flow, ResultOfRequest, ResultOfSalaryInformationRequest, status "received"; a null
            // adapter, dictionary or status counts as visible.
            switch (true)
            {
                case true when originalDocFlow.DocFlowType !=
                                   DocFlowType.Subscription.GetCode() :
                    return true;
                case true when (transInfo.DbTransInfo.TransactionType != TransactionType.ResultOfRequest) :
                    return true;
                case true when (fssTransInfo.MainDocumentType != DocumentType
                                .ResultOfRegistrationInformation.GetCode() &&
                               fssTransInfo.MainDocumentType != DocumentType
                                   .ResultProcessingReplyToCheckRequest.GetCode() && 
                            fssTransInfo.MainDocumentType != DocumentType
                                .ResultOfSalaryInformationRequest.GetCode()):
                    return true;
                case true when (string.IsNullOrEmpty(mkResult?.MainDictionary
                    ?.FirstOrDefaultTx(MkFlagsConst.ResultStatus))):
                    return true;
                case true when !(string.Equals(mkResult?.MainDictionary
                    ?.FirstOrDefaultTx(MkFlagsConst.ResultStatus), "RECEIVED",
                    StringComparison.InvariantCultureIgnoreCase)):
                    return true;
            }

            return false;
        }
        
        /// <summary>
        /// Loads the entity through the base's repository, changes its state in place and writes it
        /// back.
        /// </summary>
        public override async Task UpdateTransState(long transactionId, DocFlowState state)
        {
            var transaction = await _transactionsRepo.GetFirstWhereAsync(q => q.Id == transactionId);

            transaction.State = state;
            
            await _transactionsRepo.UpdateAsync(transaction);
        }

    }
}
