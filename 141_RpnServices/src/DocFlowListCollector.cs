/*
 * Lists RPN document flows. It maps each RpnDocFlow entity to an RpnDocFlowItem view model and
 * applies the requested sort column and direction to the entity query before it runs. The base
 * class drives listing with the repository, transaction ordering and progress factories. This
 * class supplies the department, the error document-flow type, the conversion and the ordering.
 * Period names are resolved through an injected dictionary service.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Common.Interfaces.MkDictionary;
using Common.ProgressEdo.Interfaces;
using Db.Interfaces.Entities.MainDb.Comments;
using Db.Interfaces.Entities.MainDb.DocFlows.Rpn;
using Db.Interfaces.MainDb.Base;
using Microsoft.Extensions.Logging;
using Services.Shared;
using Services.Shared.Interfaces;
using Rpn.Services.Models;
using Services.Shared.Models;
using ZalneTro.Departments;
using ZalneTro.Departments.RPN.DocFlow;

namespace Rpn.Services
{
    public class DocFlowListCollector : DocFlowListCollectorBase<RpnDocFlow, RpnDocFlowItem>
    {
        /// <summary>
        /// This field resolves a reporting-range code into a display name for the Period field.
        /// </summary>
        private readonly IMkDictionaryPeriodNames _periodNames;
        
        /// <summary>
        /// The comments repository is accepted but not passed on or stored.
        /// </summary>
        public DocFlowListCollector(
            ILogger<DocFlowListCollector> logger,
            IDocFlowsRepo<RpnDocFlow> rpnDocFlowsRepo,
            ICommentsRepo<RpnComment> rpnCommentsRepo,
            IMkDictionaryPeriodNames periodNames,
            ITransactionOrderFactory transactionOrderFactory,
            IProgressFactory progressFactory)
            : base(logger, rpnDocFlowsRepo, transactionOrderFactory, progressFactory)
        {
            _periodNames = periodNames;
        }

        protected override DepartmentType DepartmentType => DepartmentType.Rpn;
        /// <summary>
        /// This value tells the base class which document-flow type counts as an error message for
        /// RPN.
        /// </summary>
        protected override DocFlowType ErrorDocFlowType => DocFlowType.ErrorMessage;

        /// <summary>
        /// Copies entity fields one to one, renaming OrgName to CompanyName and DepartmentCode to
        /// Code. Only Period is computed, from the RPN department and ReportingRange. No await
        /// occurs, so the task is already complete when it is returned.
        /// </summary>
        public override async Task<RpnDocFlowItem> Convert(RpnDocFlow docFlow)
        {
            return new RpnDocFlowItem
            {
                GroupId = docFlow.GroupId,
                DocFlowId = docFlow.DocFlowId,
                CompanyName = docFlow.OrgName,
                FileName = docFlow.Filename,
                Code = docFlow.DepartmentCode,
                Id = docFlow.Id,
                Inn = docFlow.Inn,
                IsRead = docFlow.IsRead,
                SendDate = docFlow.SendDate,
                Kpp = docFlow.Kpp,
                Period = _periodNames.GetName(DepartmentType, docFlow.ReportingRange),
                Year = docFlow.ReportingYear,
                DocFlowName = docFlow.DocFlowName,
                BoxName = docFlow.BoxName,
            };
        }

        /// <summary>
        /// Only the primary key is set here. Each branch returns a fresh OrderBy or
        /// OrderByDescending, so any earlier ordering on the query is replaced, not extended.
        /// </summary>
        protected override IQueryable<RpnDocFlow> ApplyOrderBy(IQueryable<RpnDocFlow> query, OrderBy column, bool isDescending)
        {
            if (isDescending)
            {
                switch (column)
                {
                    case OrderBy.DocFlowName:
                        // DocFlowName and Filename are lower-cased before comparison, so "abc" and
                        // "ABC" sort together regardless of case. The other columns compare raw
                        // values.
                        return query.OrderByDescending(q => q.DocFlowName.ToLower());
                    case OrderBy.SendDate:
                        return query.OrderByDescending(q => q.SendDate);
                    case OrderBy.ReportingYear:
                        return query.OrderByDescending(q => q.ReportingYear);
                    case OrderBy.ReportingRange:
                        return query.OrderByDescending(q => q.ReportingRange);
                    case OrderBy.DepartmentCode:
                        return query.OrderByDescending(q => q.DepartmentCode);
                    case OrderBy.Inn:
                        return query.OrderByDescending(q => q.Inn);
                    case OrderBy.Kpp:
                        return query.OrderByDescending(q => q.Kpp);
                    case OrderBy.FileName:
                        return query.OrderByDescending(q => q.Filename.ToLower());
                    default:
                        // Any OrderBy value not listed, in either direction, throws instead of
                        // returning the query unsorted.
                        throw new ArgumentOutOfRangeException();
                }
                
            }

            // This is reached only when isDescending is false, and it mirrors the descending
            // switch case for case.
            switch (column)
            {
                case OrderBy.DocFlowName:
                    return query.OrderBy(q => q.DocFlowName.ToLower());
                case OrderBy.SendDate:
                    return query.OrderBy(q => q.SendDate);
                case OrderBy.ReportingYear:
                    return query.OrderBy(q => q.ReportingYear);
                case OrderBy.ReportingRange:
                    return query.OrderBy(q => q.ReportingRange);
                case OrderBy.DepartmentCode:
                    return query.OrderBy(q => q.DepartmentCode);
                case OrderBy.Inn:
                    return query.OrderBy(q => q.Inn);
                case OrderBy.Kpp:
                    return query.OrderBy(q => q.Kpp);
                case OrderBy.FileName:
                    return query.OrderBy(q => q.Filename.ToLower());
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
