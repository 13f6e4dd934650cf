/*
 * Pairs a numeric transaction code with its TransactionState; DocFlowStates holds a list of these.
 */
using CommonModule.Interfaces.TransInfo;
using Common.Interfaces.Enums;

namespace MessageBroker.Messages.Dto.TransInfo
{
    public class TransState : ITransState
    {
        public int TransCode { get; set; }
        public TransactionState TransactionState { get; set; }
    }
}
