/*
 * Contract for fetching the child doc flows of a group, identified by a group GUID that may be
 * null.
 */
namespace Fss.Services.Interfaces;

using System.Collections.Generic;
using System.Threading.Tasks;
using Db.Interfaces.Entities.MainDb.DocFlows;

public interface IChildrenDocFlowCollector<TDocFlow> where TDocFlow : DocFlowBase
{
	Task<ICollection<TDocFlow>> GetChildren(string? groupGuid);
}
