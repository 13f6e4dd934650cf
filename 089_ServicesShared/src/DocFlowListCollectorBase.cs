using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Common.ProgressEdo.Interfaces;
using Db.Interfaces.Common;
using Db.Interfaces.Entities.MainDb.DocFlows;
using Db.Interfaces.MainDb.Base;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using Services.Shared.Interfaces;
using Services.Shared.Models;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Extensions.Regulations;

namespace Services.Shared
{
    /// <summary>
    /// Список документооборотов ящика по группе: поиск, сортировка, страница и число непрочитанных
    /// </summary>
    public abstract class DocFlowListCollectorBase<TDocFlow, TDocFlowItem> : IDocFlowListCollector<TDocFlow, TDocFlowItem>
        where TDocFlow : DocFlowBase
        where TDocFlowItem : DocFlowItem
    {
        protected readonly ILogger<DocFlowListCollectorBase<TDocFlow, TDocFlowItem>> Logger;
        protected readonly IDocFlowsRepo<TDocFlow> DocFlowsRepo;
        protected readonly ITransactionOrderFactory TransactionOrderFactory;
        protected readonly IProgressFactory ProgressFactory;

        protected DocFlowListCollectorBase(ILogger<DocFlowListCollectorBase<TDocFlow, TDocFlowItem>> logger,
            IDocFlowsRepo<TDocFlow> docFlowsRepo,
            ITransactionOrderFactory transactionOrderFactory,
            IProgressFactory progressFactory)
        {
            Logger = logger;
            DocFlowsRepo = docFlowsRepo;
            TransactionOrderFactory = transactionOrderFactory;
            ProgressFactory = progressFactory;
        }

        protected abstract ZalneTro.Abstractions.Abstract.DepartmentType DepartmentType { get; }

        /// <summary>
        /// Error-message exchanges are shown through their main exchange, never as list rows.
        /// </summary>
        protected abstract DocFlowType ErrorDocFlowType { get; }

        public abstract Task<TDocFlowItem> Convert(TDocFlow docFlow);

        protected abstract IQueryable<TDocFlow> ApplyOrderBy(IQueryable<TDocFlow> query, OrderBy column, bool isDescending);

        public virtual async Task<DocFlows<TDocFlowItem>> FetchDocFlows(DocFlowFetchParams param)
        {
            var query = await AppendSearchParams(ApplyFetchParams(param), param);

            var count = await query.CountAsync();
            if (count == 0)
            {
                return DocFlows<TDocFlowItem>.GetBaseEmptyObject();
            }

            var unreadCount = await query.CountAsync(q => !q.IsRead);

            // Without a sort column the newest exchanges come first.
            query = param.OrderColumn != OrderBy.None
                ? ApplyOrderBy(query, param.OrderColumn, param.IsSortDescending)
                : query.OrderByDescending(q => q.SendDate).ThenByDescending(q => q.Id);

            var result = new DocFlows<TDocFlowItem> { AllCount = count, UnreadCount = unreadCount };
            foreach (var docFlow in await query.Skip(param.Offset).Take(param.Take).ToListAsync())
            {
                result.Data.Add(await Convert(docFlow));
            }

            return result;
        }

        /// <summary>
        /// Exchanges of the box and group, without the error-message exchanges.
        /// </summary>
        protected virtual IQueryable<TDocFlow> ApplyFetchParams(DocFlowFetchParams param)
        {
            var errorDocFlowType = ErrorDocFlowType.GetCode();
            return DocFlowsRepo.DbSet.Where(q =>
                q.BoxName == param.BoxName && q.GroupId == param.GroupId && q.DocFlowType != errorDocFlowType);
        }

        /// <summary>
        /// The search text (at most 255 characters) is looked for in the name, file name and department code, and
        /// from their start in the INN and KPP; 32 hex digits are taken as the exchange's id in the box.
        /// </summary>
        protected virtual async Task<IQueryable<TDocFlow>> AppendSearchParams(IQueryable<TDocFlow> query, DocFlowFetchParams param)
        {
            if (param.SearchModel == null || string.IsNullOrEmpty(param.SearchModel.CommonSearchString))
            {
                return query;
            }

            param.SearchModel.CommonSearchString = param.SearchModel.CommonSearchString[..Math.Min(param.SearchModel.CommonSearchString.Length, 255)];

            var search = SanitizeSearch(param.SearchModel.CommonSearchString).ToLower();
            var symbol = "*";
            var pattern = $"%{search}%";
            var leftPattern = $"%{search}";
            var rightPattern = $"{search}%";
            var length = search.Length;

            var predicate = PredicateBuilder.False<TDocFlow>();
            if (length == 32 && IsDocFlowId(search))
            {
                return query.Where(predicate.Or(q => q.DocFlowId.ToLower() == search && q.BoxName == param.BoxName));
            }

            predicate = predicate
                .Or(q => EF.Functions.Like(q.DocFlowName.ToLower(), pattern, symbol))
                .Or(q => EF.Functions.Like(q.Filename.ToLower(), pattern, symbol))
                .Or(q => EF.Functions.Like(q.DepartmentCode.ToLower(), pattern, symbol))
                .Or(q => EF.Functions.Like(q.Inn, rightPattern, symbol))
                .Or(q => EF.Functions.Like(q.Kpp, rightPattern, symbol));

            predicate = await ExtendSearch(param, symbol, search, pattern, leftPattern, rightPattern, length, predicate);

            return query.Where(predicate);
        }

        /// <summary>
        /// Department columns added to the search; the patterns use symbol as their escape character.
        /// </summary>
        protected virtual Task<Expression<Func<TDocFlow, bool>>> ExtendSearch(DocFlowFetchParams param,
            string symbol, string search, string pattern, string leftPattern, string rightPattern, int length,
            Expression<Func<TDocFlow, bool>> predicate) => Task.FromResult(predicate);

        /// <summary>
        /// Drops the LIKE wildcards and the escape symbol, so the text is matched as written.
        /// </summary>
        protected string SanitizeSearch(string search) =>
            new string(search.Where(q => q != '%' && q != '_' && q != '*').ToArray()).Trim();

        /// <summary>
        /// An exchange id is a GUID written as 32 hex digits.
        /// </summary>
        protected bool IsDocFlowId(string search) => search.Length == 32 && search.All(Uri.IsHexDigit);
    }
}
