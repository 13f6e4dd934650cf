/*
 * Holds two nullable workflow states, one for the document flow and one for the transaction; the
 * one-argument constructor sets both to the same value, and the parameterless one leaves both
 * null.
 */
using Common.Interfaces.Enums;

namespace EdoHandler.MessageHandler.DbDocFlowTransactionManagers
{
    internal class DocFlowStateEx
    {
        public DocFlowStateEx(DocFlowState docFlowState, DocFlowState transactionState)
        {
            DocFlowState = docFlowState;
            TransactionState = transactionState;
        }

        public DocFlowStateEx(DocFlowState docFlowState)
        {
            DocFlowState = docFlowState;
            TransactionState = docFlowState;
        }

        public DocFlowStateEx()
        {
        }

        public DocFlowState? DocFlowState { get; set; }

        public DocFlowState? TransactionState { get; set; }
    }
}
