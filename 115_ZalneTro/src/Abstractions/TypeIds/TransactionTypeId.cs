/*
 * Internal read-only value key that pairs a document flow identifier with a transaction code.
 * Ordering looks at the flow identifier first and the code second, and equality compares both
 * fields.
 */
using System;

namespace ZalneTro.Abstractions.TypeIds
{
#pragma warning disable CA1036
    internal readonly struct TransactionTypeId : IComparable<TransactionTypeId>, IEquatable<TransactionTypeId>
#pragma warning restore CA1036
    {
        public readonly DocFlowTypeId DocFlowTypeId;
        public readonly int TransactionCode;

        public TransactionTypeId(DocFlowTypeId docFlowTypeId, int transactionCode)
        {
            DocFlowTypeId = docFlowTypeId;
            TransactionCode = transactionCode;
        }

        public int CompareTo(TransactionTypeId obj)
        {
            // As in RegulationsTypeId, obj is compared against this, so the ordering is
            // descending. With equal flows, this code 2 and obj code 4 give 4.CompareTo(2) = 1.
            var codeCompareResult = obj.DocFlowTypeId.CompareTo(DocFlowTypeId);
            return codeCompareResult != 0 ? codeCompareResult : obj.TransactionCode.CompareTo(TransactionCode);
        }

        public bool Equals(TransactionTypeId other)
        {
            return other.DocFlowTypeId.Equals(DocFlowTypeId) && other.TransactionCode.Equals(TransactionCode);
        }
    }
}
