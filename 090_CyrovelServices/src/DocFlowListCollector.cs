/*
 * Lists Cyrovel doc flows for the shared DocFlowListCollectorBase. It maps each entity to a list
 * item and turns reporting period codes into names through a period name dictionary. It also maps
 * sort columns to entity fields and widens text search to the Okpo field. The base drives the
 * query; these overrides supply Cyrovel's department and error types and the field-level rules.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Common.Interfaces.MkDictionary;
using Common.ProgressEdo.Interfaces;
using Db.Interfaces.Common;
using Db.Interfaces.Entities.MainDb.Comments;
using Db.Interfaces.Entities.MainDb.DocFlows;
using Db.Interfaces.Entities.MainDb.DocFlows.Cyrovel;
using Db.Interfaces.MainDb.Base;
using Microsoft.Extensions.Logging;
using Microsoft.EntityFrameworkCore;
using Cyrovel.Services.Models;
using Services.Shared;
using Services.Shared.Interfaces;
using Services.Shared.Models;
using ZalneTro.Abstractions.Extensions.Regulations;
using ZalneTro.Departments;
using ZalneTro.Departments.CYROVEL.DocFlow;

namespace Cyrovel.Services
{
    /// <summary>
    /// Lists Cyrovel doc flows: maps entities to items, adds Cyrovel sort columns and extends
    /// search to Okpo.
    /// </summary>
    public class DocFlowListCollector : DocFlowListCollectorBase<CyrovelDocFlow, CyrovelDocFlowItem>
    {
        /// <summary>
        /// Turns reporting period codes into display names. Only GetPeriod uses it.
        /// </summary>
        private readonly IMkDictionaryPeriodNames _periodNames;

        public DocFlowListCollector(ILogger<DocFlowListCollector> logger,
            IDocFlowsRepo<CyrovelDocFlow> rpnDocFlowsRepo,
            ICommentsRepo<CyrovelComment> rpnCommentsRepo, IMkDictionaryPeriodNames periodNames,
            ITransactionOrderFactory transactionOrderFactory, IProgressFactory progressFactory) : base(logger,
            rpnDocFlowsRepo, transactionOrderFactory, progressFactory)
        {
            _periodNames = periodNames;

        }

        #region Поддержка

        /// <summary>
        /// GetPeriod also uses this value for the period table of doc flows that have an Okud.
        /// </summary>
        protected override DepartmentType DepartmentType => DepartmentType.Cyrovel;

        protected override DocFlowType ErrorDocFlowType => DocFlowType.PacketProcessingError;

        #endregion

        #region Операции

        /// <summary>
        /// Nothing is awaited here, so the returned task is already complete. Period is the
        /// resolved name from GetPeriod, not the raw ReportingRange code.
        /// </summary>
        public override async Task<CyrovelDocFlowItem> Convert(CyrovelDocFlow docFlow)
        {
            return new CyrovelDocFlowItem
            {
                GroupId = docFlow.GroupId,
                DocFlowId = docFlow.DocFlowId,
                CompanyName = docFlow.OrgName,
                FileName = docFlow.Filename,
                Code = docFlow.DepartmentCode,
                Id = docFlow.Id,
                Okpo = docFlow.Okpo, 
                IsRead = docFlow.IsRead,
                SendDate = docFlow.SendDate,
                DocumentIdentificate = docFlow.DocumentIdentificate,
                Period = GetPeriod(docFlow),
                Year = docFlow.ReportingYear,
                DocFlowName = docFlow.DocFlowName,
                BoxName = docFlow.BoxName
            };
        }

        /// <summary>
        /// DocFlowName and Filename are lower-cased so that sorting ignores case. CodeOrderBy sorts
        /// by Okpo. ReportingPeriodOrderBy sorts by the raw ReportingRange code rather than the
        /// displayed name. Any other column throws ArgumentOutOfRangeException.
        /// </summary>
        protected override IQueryable<CyrovelDocFlow> ApplyOrderBy(IQueryable<CyrovelDocFlow> query,
            OrderBy column, bool isDescending) => column switch
        {
            OrderBy.DocFlowNameOrderBy => isDescending
                        ? query.OrderByDescending(q=> q.DocFlowName.ToLower())
                        : query.OrderBy(q => q.DocFlowName.ToLower()),
            OrderBy.SendDateOrderBy => isDescending
                ? query.OrderByDescending(q => q.SendDate)
                : query.OrderBy(q => q.SendDate),
            OrderBy.ReportingYearOrderBy => isDescending
                ? query.OrderByDescending(q => q.ReportingYear)
                : query.OrderBy(q => q.ReportingYear),
            OrderBy.ReportingPeriodOrderBy => isDescending
                ? query.OrderByDescending(q => q.ReportingRange)
                : query.OrderBy(q => q.ReportingRange), 
            OrderBy.DepartmentCodeOrderBy => isDescending
                ? query.OrderByDescending(q => q.DepartmentCode)
                : query.OrderBy(q => q.DepartmentCode), 
            OrderBy.CodeOrderBy => isDescending
                ? query.OrderByDescending(q => q.Okpo)
                : query.OrderBy(q => q.Okpo),
            OrderBy.FileNameOrderBy => isDescending
                ? query.OrderByDescending(q => q.Filename.ToLower())
                : query.OrderBy(q => q.Filename.ToLower()),
            _ => throw new ArgumentOutOfRangeException()
        };

        /// <summary>
        /// Adds an Okpo condition to the base search predicate with OR, so a doc flow matches on
        /// either. The param, leftPattern and rightPattern arguments are not read.
        /// </summary>
        protected override async Task<Expression<Func<CyrovelDocFlow, bool>>> ExtendSearch(DocFlowFetchParams param,
            string symbol, string search, string pattern, string leftPattern, string rightPattern, int length,
            Expression<Func<CyrovelDocFlow, bool>> predicate)
        {
            // Arms are tried in order, so a length of 14 gets an exact match before the >13 arm. A
            // length of 15 or more leaves the predicate unchanged. A length of 13 or less, such as
            // 8, gets a LIKE on Okpo with symbol as the escape character.
            predicate = length switch
            {
                14=> predicate.Or(q=> q.Okpo.ToLower()== search),
                >13=> predicate,
                _=> predicate.Or(q=> EF.Functions.Like(q.Okpo.ToLower(), pattern, symbol))
            };
            return predicate;
        }

        /// <summary>
        /// Only Report doc flows get a period name; other types show the stored code.
        /// </summary>
        private string GetPeriod(CyrovelDocFlow docFlow)
        {
            string correctingDescriptionCode = docFlow.ReportingRange;
            // DocFlowType is stored as a code, so it is compared with the Report value's code.
            if (docFlow.DocFlowType == DocFlowType.Report.GetCode())
            {
                // Null and empty Okud both use the Fns period table; otherwise the Cyrovel table
                // is used.
                if (string.IsNullOrEmpty(docFlow.Okud))
                {
                    return _periodNames.GetName(DepartmentType.Fns, correctingDescriptionCode);
                }
                else
                {
                    return _periodNames.GetName(DepartmentType, correctingDescriptionCode);
                }
            }
            else
            {
                // Non-report doc flows return ReportingRange unchanged, including when it is null.
                return correctingDescriptionCode;
            }
        }

        #endregion
    }
}
