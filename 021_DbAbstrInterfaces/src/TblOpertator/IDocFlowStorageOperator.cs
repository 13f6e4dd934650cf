/*
 * Contract for reading and updating IDocFlowTrans records, which can be found by MsgId, by
 * DocFlowId with optional type filters, or by Cid.
 */
using System;
using System.Collections.Generic;
using DbAbstr.Interfaces.TblDecl;

namespace DbAbstr.Interfaces.TblOpertator
{
    public interface IDocFlowStorageOperator
    {
        void TryFindAndOperateWith(string msgId, Action<IDocFlowTrans> dftDataAction);
        void AddNew(IDocFlowTrans newInfo);
        IList<IDocFlowTrans> GetByParam(string docFlowId, int transTypeExpect);
        IList<IDocFlowTrans> GetByParam(string docFlowId);
        /// <summary>
        /// This three-key overload returns a single record, while the one- and two-argument
        /// overloads return lists.
        /// </summary>
        IDocFlowTrans GetByParam(string docFlowId, int docFlowType, int transType);
        void UpdateTransStatus(int cid, int newstatusInCode);
        /// <summary>
        /// Same status update, addressed by the three keys of the single-record GetByParam instead
        /// of by Cid.
        /// </summary>
        void UpdateTransStatus(string docFlowId, int docFlowType, int transType, int newstatusInCode);
    }
}
