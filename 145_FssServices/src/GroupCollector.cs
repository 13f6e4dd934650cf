/*
 * Adapts the shared group collector to FSS doc flows. It passes the logger and doc flow repository
 * to the base and supplies every defined FssGroups value as the group list.
 */
using Microsoft.Extensions.Logging;
using ZalneTro.Abstractions.Abstract;
using EdoHandler.Regulations.Enums.Departments.Fss;

namespace Fss.Services;

using System.Collections.Generic;
using Db.Interfaces.Entities.MainDb.DocFlows.Fss;
using Db.Interfaces.MainDb.Base;
using global::Services.Shared;

public class GroupCollector: GroupCollectorBase<FssDocFlow, FssGroups>
{
	public GroupCollector(ILogger<GroupCollector> logger, IDocFlowsRepo<FssDocFlow> docFlowsRepo)
		: base(logger, docFlowsRepo) { }

	protected override List<FssGroups> GetGroupsItems() => BaseEnum<FssGroups, int>.GetAllItems();
}
