/*
 * Builds the social fund document flow list for one mailbox. FetchDocFlows rejects requests
 * without a box name, sends the Efs1 group down its own path and leaves every other group to the
 * base collector. AppendSearchParams and ApplyOrderBy override base members, and the Efs1 path
 * also calls them directly. That path collects ordered DocFlowIds, reloads those rows with their
 * children and drops repeated ids. It maps each entity with Convert, which turns children into
 * nested items through ConvertChild, using the two dictionaries held in the fields.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Common.Interfaces.MkDictionary;
using Common.ProgressEdo.Interfaces;
using Db.Interfaces.Common;
using EdoHandler.Regulations.Enums.Departments.SocFund;
using Db.Interfaces.Entities.MainDb.DocFlows.SocFund;
using Db.Interfaces.MainDb.Base;
using Microsoft.Extensions.Logging;
using Microsoft.EntityFrameworkCore;
using Services.Shared;
using Services.Shared.Interfaces;
using Services.Shared.Models;
using SocFund.Services.Models;
using Db.Interfaces.Entities.MainDb.Comments;
using ZalneTro.Abstractions;
using ZalneTro.Departments;
using ZalneTro.Departments.PFR.DocFlow;

namespace SocFund.Services
{
    /// <summary>
    /// Сервис формирования списка документов
    /// </summary>
    public class DocFlowListCollector : DocFlowListCollectorBase<SocFundDocFlow, SocFundDocFlowItem>
    {
        /// <summary>
        /// Turns a document flow's reporting range into a period name inside Convert.
        /// </summary>
        private readonly IMkDictionaryPeriodNames _periodNames;
        /// <summary>
        /// Resolves child report ranges in ConvertChild, keyed by department, range and Knd.
        /// </summary>
        private readonly IMkDictionaryEx _mkDictionaryEx;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="logger">Логгер</param>
        /// <param name="SocFundDocFlowsRepo">Репозиторий документов</param>
        /// <param name="commentsRepo">Репозиторий доп информации(комментарии, чеклисты)</param>
        /// <param name="periodNames">Справочник периодов</param>
        public DocFlowListCollector(ILogger<DocFlowListCollector> logger,
            IDocFlowsRepo<SocFundDocFlow> SocFundDocFlowsRepo,
            ICommentsRepo<SocFundComment> commentsRepo,
            IMkDictionaryPeriodNames periodNames, 
            ITransactionOrderFactory transactionOrderFactory,
            IProgressFactory progressFactory, IMkDictionaryEx mkDictionaryEx) :
            base(logger, SocFundDocFlowsRepo, transactionOrderFactory, progressFactory)
        {
            _periodNames = periodNames;
            _mkDictionaryEx = mkDictionaryEx;
        }

        /// <inheritdoc />
        protected override DepartmentType DepartmentType => DepartmentType.Pfr;

        /// <inheritdoc />
        protected override DocFlowType ErrorDocFlowType => DocFlowType.ErrorPackageHandling;

        /// <inheritdoc />
        public override async Task<SocFundDocFlowItem> Convert(SocFundDocFlow docFlow)
        {
            // Maps one entity to a list item. Children must already be loaded, which GetEfsResult
            // ensures with Include, and each child becomes a nested item through ConvertChild.
            // Period is looked up for the Pfr department, so the item shows the dictionary name
            // rather than the raw range.
            return new SocFundDocFlowItem
            {
                GroupId = docFlow.GroupId,
                DocFlowId = docFlow.DocFlowId,
                CompanyName = docFlow.OrgName,
                FileName = docFlow.Filename,
                Code = docFlow.DepartmentCode,
                Id = docFlow.Id,
                IsRead = docFlow.IsRead,
                SendDate = docFlow.SendDate,
                Period = _periodNames.GetName(DepartmentType, docFlow.ReportingRange),
                Year = docFlow.ReportingYear,
                DocFlowName = docFlow.DocFlowName,
                BoxName = docFlow.BoxName,
                Rns = docFlow.Rns,
                Childrens = docFlow.Children.Select(x => ConvertChild(docFlow, x)).ToList()
            };
        }

        /// <summary>
        /// Sorts by one column. Name and Filename compare lowercased text, so letter case does not
        /// change the order. Any column not listed, OrderBy.None included, throws
        /// ArgumentOutOfRangeException, so callers must check for None first, as GetEfsResult does.
        /// </summary>
        protected override IQueryable<SocFundDocFlow> ApplyOrderBy(IQueryable<SocFundDocFlow> query, OrderBy column, bool isDescending)
        {
            if (isDescending)
            {
                return column switch
                {
                    OrderBy.Name => query.OrderByDescending(q => q.DocFlowName.ToLower()),
                    OrderBy.Date => query.OrderByDescending(q => q.SendDate),
                    OrderBy.ReportingYear => query.OrderByDescending(q => q.ReportingYear),
                    OrderBy.ReportingRange => query.OrderByDescending(q => q.ReportingRange),
                    OrderBy.DepartmentCode => query.OrderByDescending(q => q.DepartmentCode),
                    OrderBy.Inn => query.OrderByDescending(q => q.Inn),
                    OrderBy.Kpp => query.OrderByDescending(q => q.Kpp),
                    OrderBy.Filename => query.OrderByDescending(q => q.Filename.ToLower()),
                    _ => throw new ArgumentOutOfRangeException()
                };
            }

            // The ascending branch mirrors the descending one column for column, so a new column
            // has to be added to both switches.
            return column switch
            {
                OrderBy.Name => query.OrderBy(q => q.DocFlowName.ToLower()),
                OrderBy.Date => query.OrderBy(q => q.SendDate),
                OrderBy.ReportingYear => query.OrderBy(q => q.ReportingYear),
                OrderBy.ReportingRange => query.OrderBy(q => q.ReportingRange),
                OrderBy.DepartmentCode => query.OrderBy(q => q.DepartmentCode),
                OrderBy.Inn => query.OrderBy(q => q.Inn),
                OrderBy.Kpp => query.OrderBy(q => q.Kpp),
                OrderBy.Filename => query.OrderBy(q => q.Filename.ToLower()),
                _ => throw new ArgumentOutOfRangeException()
            };
        }

        #region FetchDocFlows

        /// <inheritdoc />
        public override async Task<DocFlows<SocFundDocFlowItem>> FetchDocFlows(DocFlowFetchParams param)
        {
            // Every search term in AppendSearchParams is tied to BoxName, so an empty box name
            // ends the request here with a warning and the base empty object, and nothing is
            // queried.
            if (string.IsNullOrEmpty(param.BoxName))
            {
                Logger.LogWarning("Не переданы параметры ящика для поиска! Данные возвращены не будут!");
                return DocFlows<SocFundDocFlowItem>.GetBaseEmptyObject();
            }

            // Only the Efs1 group takes the custom path; any other GroupId falls to the base
            // implementation.
            return param.GroupId switch
            {
                var groupId when groupId == (int) SocFundGroups.Efs1 => await GetEfsResult(param),
                _ => await base.FetchDocFlows(param)
            };
        }

        /// <summary>
        /// Returns the whole matched set for the Efs1 group with no paging, so AllCount is just the
        /// number of items produced.
        /// </summary>
        private async Task<DocFlows<SocFundDocFlowItem>> GetEfsResult(DocFlowFetchParams param)
        {
            var query = await AppendSearchParams(DocFlowsRepo.DbSet, param);
            // With no column chosen, the newest send date comes first, and ties are broken by
            // lowercased file name, descending.
            query = param.OrderColumn != OrderBy.None
                ? ApplyOrderBy(query, param.OrderColumn, param.IsSortDescending)
                : query.OrderByDescending(x => x.SendDate).ThenByDescending(q => q.Filename.ToLower());


            // Materializes the ordered ids; this list later fixes the final order of the items.
            var docFlowIds = await query.Select(x => x.DocFlowId).ToListAsync();

            // When nothing matched, the search query is kept and simply yields no rows.
            if (docFlowIds.Any())
            {
                // Reloads every row whose DocFlowId is among the matches, newest first, so rows
                // that share an id are fetched even where the search did not match them.
                query = (from docFlow in DocFlowsRepo.DbSet
                    where docFlowIds.Contains(docFlow.DocFlowId)
                    orderby docFlow.SendDate descending
                    select docFlow);
            }

            // Children are included because Convert reads them for every item.
            var docflows = await query.Include(x => x.Children).ToListAsync();
            var item = new DocFlows<SocFundDocFlowItem>();
            // The unread count is taken over the search results rather than the reloaded rows, and
            // it counts rows, not distinct ids; the ordering applied to q has no effect on the
            // count.
            if (param.IncludeUnreadCount)
            {
                var q = await AppendSearchParams(DocFlowsRepo.DbSet, param);
                if (param.OrderColumn != OrderBy.None)
                    q = ApplyOrderBy(q, param.OrderColumn, param.IsSortDescending);
                item.UnreadCount = await q.CountAsync(x => !x.IsRead);
            }

            foreach (var d in docflows)
            {
                // Skips ids already converted; because the reload is sorted by send date
                // descending, the newest row for each DocFlowId is the one kept.
                if (item.Data.Any(x => x.DocFlowId == d.DocFlowId))
                    continue;
                item.Data.Add(await Convert(d));
            }
            
            // The rows follow the page's order, which the matched ids keep.
            item.Data = item.Data.OrderBy(x => docFlowIds.IndexOf(x.DocFlowId)).ToList();
            // For example, three matched ids give AllCount 3, however many rows shared those ids.
            item.AllCount = item.Data.Count;
            return item;
        }

        /// <summary>
        /// Builds a nested item from a child. It carries the parent's Id and IsRead, so the child
        /// shows the parent's read state.
        /// </summary>
        private SocFundDocFlowItem ConvertChild(SocFundDocFlow docFlow, SocFundChildren child)
        {
            var reportRange = child.ReportRange;
            try
            {
                // Swaps the raw range for the dictionary value keyed by the Pfr department and the
                // child's Knd; if the lookup throws, the raw ReportRange stays.
                reportRange = _mkDictionaryEx.GetValue(DepartmentType.Pfr, reportRange, child.Knd);
            }
            catch (Exception e)
            {
                //ignored
            }
               
            return  new SocFundDocFlowItem
            {
                Id = docFlow.Id,
                IsRead = docFlow.IsRead,
                Name = child.Name,
                ReportRange = reportRange,
                ReportYear = child.ReportYear,
                TypeDescription = child.TypeDescription
            };
        }

        /// <inheritdoc />
        protected override async Task<IQueryable<SocFundDocFlow>> AppendSearchParams(IQueryable<SocFundDocFlow> query, DocFlowFetchParams param)
        {
            // With no search model or an empty search string, the query comes back unchanged and
            // no box filter is added.
            var searchModel = param.SearchModel;
            if (searchModel == null || string.IsNullOrEmpty(searchModel.CommonSearchString))
                return query;
            
            // Caps the string at 255 characters and writes it back into the caller's search model,
            // so later reads see the shortened text.
            searchModel.CommonSearchString = searchModel.CommonSearchString.Substring(0, Math.Min(searchModel.CommonSearchString.Length, 255));

            var search = 
                searchModel.CommonSearchString.ToLower();

            // A LIKE pattern that matches the lowercased text anywhere in a field.
            var pattern = "%" + search + "%";

            // The length decides which fields are searched. A 35-character string skips Rns but
            // still checks child type descriptions, child names and the organization name; a
            // 50-character string checks only child names and the organization name.
            var phraseCount = search.Length;
            // Each term below is joined to this seed with Or, so a row passes if it meets any one
            // of them.
            var predicate = PredicateBuilder.False<SocFundDocFlow>().Or(x => x.Id == -1000L);
            // A 32-character string that IsDocFlowId accepts is treated as an exact id lookup
            // within the given box, and no other terms are tried.
            if (phraseCount == 32 && IsDocFlowId(search))
            {
                predicate = predicate.Or(q => q.DocFlowId.ToLower() == search &&
                                              q.BoxName == param.BoxName);
                return query.Where(predicate);
            }

            if (phraseCount <= 32)
            {
                predicate = predicate
                    .Or(q => q.BoxName == param.BoxName &&
                             EF.Functions.Like(q.Rns.ToLower(), pattern));
            }

            if(phraseCount <= 40)
                predicate = predicate
                    .Or(q => q.BoxName == param.BoxName &&
                             q.Children.Any(child => EF.Functions.Like(child.TypeDescription.ToLower(), pattern)));
            
            // Child names and the organization name are searched at any length, each only within
            // the requested box.
            predicate = predicate
                .Or(q => q.BoxName == param.BoxName &&
                         q.Children.Any(child => EF.Functions.Like(child.Name.ToLower(), pattern)));
            predicate = predicate
                .Or(q => q.BoxName == param.BoxName &&
                         EF.Functions.Like(q.OrgName.ToLower(), pattern));
            return query.Where(predicate);
        }

        #endregion
    }
}
