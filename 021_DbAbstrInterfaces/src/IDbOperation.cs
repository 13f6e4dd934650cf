/*
 * Bundles the three storage operators behind one interface, each exposed as a get-only property,
 * so callers can reach every store from a single object.
 */
using DbAbstr.Interfaces.TblOpertator;

namespace DbAbstr.Interfaces
{
    public interface IDbOperation
    {
        IDocFlowStorageOperator GetDocFlowTranOperator { get; }
        IContentStorageOperator GetContentStorageOperator { get; }
        IFssStorageOperator GetFssStorageOperator { get; }
    }
}
