/*
 * Specializes the shared group collector for RPN, giving the base class the logger, the repository
 * and the full list of RPN groups.
 */
using System.Collections.Generic;
using Db.Interfaces.Entities.MainDb.DocFlows.Rpn;
using Db.Interfaces.MainDb.Base;
using Microsoft.Extensions.Logging;
using Services.Shared;
using EdoHandler.Regulations.Enums.Departments.RPN;

namespace Rpn.Services
{
    public class GroupCollector : GroupCollectorBase<RpnDocFlow, RpnGroups>
    {
        public GroupCollector(ILogger<GroupCollector> logger, IDocFlowsRepo<RpnDocFlow> docFlowsRepo)
            : base(logger, docFlowsRepo)
        {
        }
        
        /// <summary>
        /// This is the same full group list that DocFlowShortInfoCollector supplies.
        /// </summary>
        protected override List<RpnGroups> GetGroupsItems()
        {
            return RpnGroups.GetAllItems();
        }
    }
}
