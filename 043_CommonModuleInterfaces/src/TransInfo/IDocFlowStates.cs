using Common.Interfaces.Enums;
using CommonModule.Interfaces.Base;
using System.Collections.Generic;

namespace CommonModule.Interfaces.TransInfo
{
    /// <Summary>
    /// Keep trans states
    /// </Summary>
    public interface IDocFlowStates
    {
        /// <summary>
        /// Need Confirm Mean That End Customer needs confirm
        /// Settings in draft
        /// If null mean all confirm
        /// </summary>
        bool? NeedConfirm { get;  }

        /// <summary>
        /// Global state of doc flow
        /// </summary>
        DocFlowState DocFlowCommonState { get; }

        /// <summary>
        /// Trans state
        /// </summary>
        IEnumerable<ITransState> TransStates { get; }
    }

    /// <summary>
    /// Pairs a transaction number with its state. TransCode is read-only and identifies the entry,
    /// while TransactionState is settable so a state can be updated in place.
    /// </summary>
    public interface ITransState
    {
        /// <Summary>
        /// Trans number
        /// </Summary>
        int TransCode { get; }

        ///<Summary>
        /// Trans state
        /// </Summary>
        TransactionState TransactionState { get; set; }
    }
}
