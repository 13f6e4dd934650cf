/*
 * Puts a social-fund document flow's transactions in a fixed sequence. Order looks at the type
 * argument: TransState records get a hand-built sequence of five report codes that depends on
 * which optional states exist, and any other type goes to the shared ordering utility.
 */
using System.Collections.Generic;
using System.Linq;

using Common.Interfaces;
using Common.ProgressEdo;

using Services.Shared.Interfaces.Generics;

using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Extensions.Regulations;

using Db.Interfaces.Entities.MainDb.DocFlows.SocFund;

using ReportEfsTransactionType = ZalneTro.Departments.PFR.DocFlow.ReportEfs.TransactionType;

namespace SocFund.Services
{
    public class SocFundTransactionOrder : ITransactionOrder<SocFundDocFlow>
    {
        public ICollection<TransactionType> OrderedTransactions
        {
            get
            {
                // A new empty list is built on every read, so the shared utility gets no explicit
                // sequence from this class.
                return Enumerable.Empty<TransactionType>().ToList<TransactionType>();
            }
        }

        public DepartmentType DepartmentType => ZalneTro.Departments.DepartmentType.Pfr;

        public List<T> Order<T>(int docFlowTypeId, ICollection<T> transactions) where T : ITransactionOrderable
        {
            // The check compares the static type argument, so a collection typed as a base of
            // TransState takes the shared path.
            if (typeof(T) == typeof(TransState))
                return OrderTransState(docFlowTypeId, transactions);
            return OrderDocuments(docFlowTypeId, transactions);
        }

        private List<T> OrderTransState<T>(int docFlowTypeId, ICollection<T> transactions) where T : ITransactionOrderable
        {
            // Single throws unless exactly one transaction carries each of the five codes.
            var reportEfs = transactions.Single(x => x.TransCode == ReportEfsTransactionType.ReportEfs.GetCode());
            var operatorConfirmation = transactions.Single(x => x.TransCode == ReportEfsTransactionType.OperatorConfirmation.GetCode());
            var deliveryNotification = transactions.Single(x => x.TransCode == ReportEfsTransactionType.DeliveryNotification.GetCode());
            var processingResult = transactions.Single(x => x.TransCode == ReportEfsTransactionType.ProcessingResult.GetCode());
            var nonDeliveryNotice = transactions.Single(x => x.TransCode == ReportEfsTransactionType.NonDeliveryNotice.GetCode());

            // Checks run in this order, so with no non-delivery notice the normal four-step chain
            // wins even if other states are missing.
            if (!Exists(nonDeliveryNotice))
                return new List<T> { reportEfs, operatorConfirmation, deliveryNotification, processingResult };
            // The non-delivery notice takes the delivery notification's slot.
            if (!Exists(deliveryNotification))
                return new List<T> { reportEfs, operatorConfirmation, nonDeliveryNotice, processingResult };
            if (!Exists(processingResult))
                return new List<T> { reportEfs, operatorConfirmation, deliveryNotification, nonDeliveryNotice };

            // All three states exist here, and the non-delivery notice is left out.
            return new List<T> { reportEfs, operatorConfirmation, deliveryNotification, processingResult };
        }

        private List<T> OrderDocuments<T>(int docFlowTypeId, ICollection<T> transactions) where T : ITransactionOrderable =>
            TransactionOrderUtils.Order(docFlowTypeId, transactions, OrderedTransactions, DepartmentType);

        /// <summary>
        /// Only a TransState whose state is not -1 counts as existing.
        /// </summary>
        private bool Exists<T>(T trans) where T : ITransactionOrderable => trans is TransState state && (int)state.TransactionState != -1;
    }
}
