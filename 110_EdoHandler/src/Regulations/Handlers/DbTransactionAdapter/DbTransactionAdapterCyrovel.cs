/*
 * Ties the shared transaction adapter base to the Cyrovel doc-flow and transaction-info entities,
 * handing both Cyrovel repositories unchanged to the base constructor.
 */
using Db.Interfaces.Entities.MainDb.DocFlows.Cyrovel;
using Db.Interfaces.MainDb.Base;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Departments;
using DepartmentType = ZalneTro.Abstractions.Abstract.DepartmentType;

namespace EdoHandler.Regulations.Handlers.DbTransactionAdapter
{
    /// <summary>
    /// Cyrovel adapter. It keeps all base behavior and only declares which department it serves.
    /// </summary>
    public class DbTransactionAdapterCyrovel : DbTransactionAdapterBase<CyrovelDocFlow, CyrovelTransInfo>
    {
        public DbTransactionAdapterCyrovel(IDocFlowsRepo<CyrovelDocFlow> cyrovelDocFlowsRepo,
            ITransactionsRepo<CyrovelDocFlow, CyrovelTransInfo> cyrovelTransactionsRepo)
            : base(cyrovelDocFlowsRepo, cyrovelTransactionsRepo)
        {
        }

        /// <summary>
        /// The reported department must stay matched to the Cyrovel entity types fixed in the base
        /// type arguments.
        /// </summary>
        public override DepartmentType SupportDepartmentType => DepartmentType.Cyrovel;
    }
}
