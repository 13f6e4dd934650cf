/*
 * Groups the content, document-flow and FSS storage operators behind one IDbOperation object. The
 * constructor receives them already built, and the read-only properties return those same
 * instances on every access.
 */
using DbAbstr.Interfaces;
using DbAbstr.Interfaces.TblOpertator;

namespace DbAbstr.Firebird.DbOperation
{
    public class FbDbOperation : IDbOperation
    {
        public FbDbOperation(
            IContentStorageOperator getContentStorageOperator,
            IDocFlowStorageOperator getDocFlowTranOperator,
            IFssStorageOperator getFssStorageOperator)
        {
            GetContentStorageOperator = getContentStorageOperator;
            GetDocFlowTranOperator = getDocFlowTranOperator;
            GetFssStorageOperator = getFssStorageOperator;
        }

        #region Interface impl

        public IContentStorageOperator GetContentStorageOperator { get; }

        public IDocFlowStorageOperator GetDocFlowTranOperator { get; }

        public IFssStorageOperator GetFssStorageOperator { get; }

        #endregion
    }
}
