using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Db.Interfaces.Entities.MainDb.DocFlows;
using Db.Interfaces.MainDb.Base;
using Db.Interfaces.MainDb.Repo.Models;
using EdoHandler.Regulations.Enums.Abstracts;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using Services.Shared.Interfaces;
using Services.Shared.Models;

namespace Services.Shared
{
    /// <summary>
    /// Группы отдела с числом непрочитанных документооборотов ящика в каждой
    /// </summary>
    public abstract class GroupCollectorBase<TDocFlow, TGroups> : IGroupCollector<TDocFlow>
        where TDocFlow : DocFlowBase
        where TGroups : GroupType<TGroups>
    {
        protected readonly ILogger<GroupCollectorBase<TDocFlow, TGroups>> Logger;
        protected readonly IDocFlowsRepo<TDocFlow> DocFlowsRepo;

        protected GroupCollectorBase(ILogger<GroupCollectorBase<TDocFlow, TGroups>> logger, IDocFlowsRepo<TDocFlow> docFlowsRepo)
        {
            Logger = logger;
            DocFlowsRepo = docFlowsRepo;
        }

        /// <summary>
        /// Группы отдела в порядке отображения
        /// </summary>
        protected abstract List<TGroups> GetGroupsItems();

        public async Task<GroupList> CollectGroupList(string boxName)
        {
            Logger.LogTrace($"Собираем группы для ящика [{boxName}]");
            var unread = await DocFlowsRepo.DbSet
                .Where(q => q.BoxName == boxName && !q.IsRead)
                .GroupBy(q => q.GroupId)
                .Select(q => new UnReadCountByGroup { GroupId = q.Key, UnreadCount = q.Count() })
                .ToListAsync();

            return new GroupList
            {
                Groups = GetGroupsItems().Select(q => new GroupItem
                {
                    Id = q.Value,
                    Name = q.UserVisibleName,
                    UnreadCount = unread.FirstOrDefault(u => u.GroupId == q.Value)?.UnreadCount ?? 0
                }).ToList()
            };
        }
    }
}
