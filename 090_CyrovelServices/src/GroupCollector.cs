using System.Collections.Generic;
using EdoHandler.Regulations.Enums.Departments.CYROVEL;
using Microsoft.Extensions.Logging;
using Db.Interfaces.Entities.MainDb.DocFlows.Cyrovel;
using Db.Interfaces.MainDb.Base;
using Services.Shared;
using ZalneTro.Abstractions.Abstract;

namespace Cyrovel.Services
{
    public class GroupCollector : GroupCollectorBase<CyrovelDocFlow, CyrovelGroups>
    {
        public GroupCollector(ILogger<GroupCollector> logger, IDocFlowsRepo<CyrovelDocFlow> docFlowsRepo) :
            base(logger, docFlowsRepo)
        {
        }

        /// <summary>
        /// Every CyrovelGroups item is returned, the same list as in DocFlowShortInfoCollector, so
        /// both see identical groups.
        /// </summary>
        protected override  List<CyrovelGroups> GetGroupsItems()=>BaseEnum<CyrovelGroups, int>.GetAllItems();
    }
}
