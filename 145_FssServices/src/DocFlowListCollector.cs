/*
 * Builds paged, sorted lists of document flows for one mailbox, converting each stored row into a
 * list item with a period name, a file stem and, where found, a person's name. FetchDocFlows sends
 * the notice, sick-leave and requirement groups to their own query builders and every other group
 * to the base collector. Each builder first applies the base fetch filters, then
 * AppendSearchParams, which turns the free-text search into an OR predicate shaped for that group.
 * Notice and sick-leave lists collapse each GroupGuid to its latest row, while requirement lists
 * stay one row per flow. After paging, person records are loaded once per distinct PersonSnils and
 * attached to each item.
 */
using Db.Common.Repo.MainDb.Fss;
using Db.Firebird.Contexts;
using Db.Interfaces.Common;
using Db.Interfaces.Entities.DoverDb;
using Db.Interfaces.Entities.MainDb.DocFlows.Fss;
using Db.Interfaces.Entities.MainDb.Response;
using Db.Interfaces.Extensions;
using Db.Interfaces.MainDb.Base;
using Common.Interfaces.Enums;
using Common.Interfaces.MkDictionary;
using Common.ProgressEdo.Interfaces;
using EdoHandler.Regulations.Enums.Departments.Fss;
using Fss.Services.Models;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using Db.Interfaces.PoADb.Repo;
using Services.Shared;
using Services.Shared.Interfaces;
using Services.Shared.Models;
using ZalneTro.Departments;
using ZalneTro.Departments.FSS.DocFlow;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using DepartmentType = ZalneTro.Departments.DepartmentType;

namespace Fss.Services
{
    /// <summary>
    /// Only the notice, sick-leave and requirement groups get their own fetch, search, sort and
    /// item conversion here; every other group goes through the base collector.
    /// </summary>
    public class DocFlowListCollector : DocFlowListCollectorBase<FssDocFlow, FssDocFlowItem>
    {
        /// <summary>
        /// The `as` cast leaves this null when the injected repository is of another type.
        /// </summary>
        private readonly FssDocFlowsRepo<MainDbContext> _fssDocFlowsRepo;
        /// <summary>
        /// Turns a department type and reporting range into the period label shown on each item.
        /// </summary>
        private readonly IMkDictionaryPeriodNames _periodNames;
        /// <summary>
        /// Supplies person records, both by SNILS after paging and by name text during sick-leave
        /// search.
        /// </summary>
        private readonly INaturalPersonRepo _personRepo;
        private readonly IDocFlowResponseRepo<FssResponse> _fssResponseRepo;

        public DocFlowListCollector(
            ILogger<DocFlowListCollector> logger,
            IDocFlowsRepo<FssDocFlow> docFlowsRepo,
            IMkDictionaryPeriodNames periodNames,
            ITransactionOrderFactory transactionOrderFactory,
            IProgressFactory progressFactory,
            INaturalPersonRepo personRepo,
            IDocFlowResponseRepo<FssResponse> fssResponseRepo) : base(logger,docFlowsRepo, transactionOrderFactory, progressFactory)
        {
            _periodNames = periodNames;
            _personRepo  = personRepo;
            _fssDocFlowsRepo = docFlowsRepo as FssDocFlowsRepo<MainDbContext>;
            _fssResponseRepo = fssResponseRepo;
        }

        /// <summary>
        /// Passed to the period-name lookup in Convert, so period labels come from the Fss set.
        /// </summary>
        protected override DepartmentType DepartmentType => DepartmentType.Fss;
        protected override DocFlowType ErrorDocFlowType => DocFlowType.ErrorPackageHandling;


        /// <summary>
        /// Picks the query builder by GroupId; the three named groups never reach
        /// base.FetchDocFlows, so their search and sort rules live only in this class.
        /// </summary>
        public override async Task<DocFlows<FssDocFlowItem>> FetchDocFlows(DocFlowFetchParams param)
        {
            // Without a box name no query runs at all; the caller gets the base empty object, not
            // an exception.
            if (string.IsNullOrEmpty(param.BoxName))
            {
                Logger.LogWarning("Не переданы параметры ящика для поиска! Данные возвращены не будут!");
                return DocFlows<FssDocFlowItem>.GetBaseEmptyObject();
            }

            var group = param.GroupId;

            DocFlows<FssDocFlowItem> result;
            if (param.GroupId == FssGroups.Notice.Value)
            {
                result = await GetNoticeResult(param);
            }
            else if (param.GroupId == FssGroups.SickLeave.Value)
            {
                result = await GetSickLeaveResult(param);
            }
            else if (param.GroupId == FssGroups.Requirement.Value)
            {
                result = await GeRequirementsResult(param);
            }
            else
            {
                result = await base.FetchDocFlows(param);
            }

            return result;
        }

        /// <summary>
        /// Shows one row per GroupGuid: the row updated last, with IsRead replaced by the group's
        /// combined read state. Paging, counts and person lookup follow the same steps as the other
        /// two builders.
        /// </summary>
        private async Task<DocFlows<FssDocFlowItem>> GetNoticeResult(DocFlowFetchParams param)
        {
            var query = ApplyFetchParams(param);
            query = await AppendSearchParams(query, param);

            // Latest LastUpdateDate per group; joining on both GroupGuid and that date keeps only
            // rows carrying their group's newest date.
            var grouped = query.GroupBy(x => x.GroupGuid).Select(x => new
            {
                GroupGuid = x.Key,
                LastUpdateDate = x.Max(p => p.LastUpdateDate)
            });

            // Groups that still hold an unread row. Min over a bool is false when any member is
            // false, so a group counts as unread until every row in it is read.
            var unread = query.GroupBy(x => x.GroupGuid).Where(x => x.Min(p => p.IsRead) == false).Select(x => new
            {
                GroupGuid = x.Key,
                LastUpdateDate = x.Max(p => p.LastUpdateDate),
                IsRead = x.Min(p => p.IsRead)
            });

            // Combined read state per group, used below to overwrite IsRead on the surviving row.
            var minRead = query.GroupBy(x => x.GroupGuid).Select(x => new
            {
                GroupGuid = x.Key,
                IsRead = x.Min(p => p.IsRead)
            });

            // Every row whose date equals its group's latest date survives this join, so two rows
            // sharing that date both stay.
            query = query.Join(grouped, 
                outer => new {outer.GroupGuid, outer.LastUpdateDate}, 
                inner => new {inner.GroupGuid, inner.LastUpdateDate}, 
                (outer, inner) => outer);

            // Rebuilds each row as a new FssDocFlow so that IsRead comes from minRead. Only the
            // listed columns are copied; others, such as SendDate or Filename, keep their defaults
            // in the projected row.
            query = query.GroupJoin(minRead, 
                docFlow => docFlow.GroupGuid, 
                f1 => f1.GroupGuid, 
                (docFlow, j2) => new { docFlow = docFlow, j2 = j2 })
                .SelectMany(
                    joined => joined.j2.DefaultIfEmpty(), (joined, f2) => new FssDocFlow
                        {
                            Id = joined.docFlow.Id,
                            BoxName = joined.docFlow.BoxName,
                            DocFlowId = joined.docFlow.DocFlowId,
                            Rns = joined.docFlow.Rns,
                            DocFlowType = joined.docFlow.DocFlowType,
                            GroupId = joined.docFlow.GroupId,
                            MainDocumentType = joined.docFlow.MainDocumentType,
                            LastUpdateDate = joined.docFlow.LastUpdateDate,
                            PersonSnils = joined.docFlow.PersonSnils,
                            SickLeaveNumber = joined.docFlow.SickLeaveNumber,
                            SickLeaveAction = joined.docFlow.SickLeaveAction,
                            IsRead = f2.IsRead,
                            DocFlowVisibleState = joined.docFlow.DocFlowVisibleState,
                            DocFlowStateDescription = joined.docFlow.DocFlowStateDescription,
                            GroupGuid = joined.docFlow.GroupGuid,
                        });

            query = ApplyOrderBy(query, param.OrderColumn, param.IsSortDescending);

            // AllCount counts joined rows before paging; a zero count returns early and skips the
            // page, unread and person queries.
            var count = await query.CountAsync();
            if (count == 0) return DocFlows<FssDocFlowItem>.GetBaseEmptyObject();

            var fssDocFlows = await query.Skip(param.Offset).Take(param.Take).ToListAsync();
            // Counted over all matching groups, not only the current page.
            var unreadCount = await unread.CountAsync();

            // Only non-empty SNILS values on the current page are sent, each once, so the person
            // lookup size is bounded by Take.
            var distinctSnils = fssDocFlows.Where(x => !string.IsNullOrEmpty(x.PersonSnils)).Select(x => x.PersonSnils).Distinct().ToList();
            var persons = await _personRepo.SelectAllBySnils(distinctSnils);

            var result = new DocFlows<FssDocFlowItem>
            {
                AllCount = count,
                UnreadCount = unreadCount,
                Data = new List<FssDocFlowItem>()
            };

            foreach (var docFlow in fssDocFlows)
            {
                var resObj = await Convert(docFlow);
                // Only person records with Employee == 1 are used; the first match by SNILS is
                // taken, and no match leaves Person null.
                resObj.Person = GetPersonName(persons.Where(x => x.Snils == docFlow.PersonSnils && x.Employee == 1).FirstOrDefault());
                result.Data.Add(resObj);
            }

            return result;
        }

        /// <summary>
        /// Requirement flows are not grouped: each filtered row is one list entry and keeps its own
        /// IsRead.
        /// </summary>
        private async Task<DocFlows<FssDocFlowItem>> GeRequirementsResult(DocFlowFetchParams param)
        {
            var query = ApplyFetchParams(param);
            query = await AppendSearchParams(query, param);

            var docFlowIds = query.Select(q => q.DocFlowId.ToLower()).Distinct().ToList();
            var docFlowResponses = await _fssResponseRepo.GetAllResponses(docFlowIds);

            query = ApplyOrderBy(query, param.OrderColumn, param.IsSortDescending);

            var count = await query.CountAsync();

            if (count == 0)
                return DocFlows<FssDocFlowItem>.GetBaseEmptyObject();

            var fssDocFlows = await query.Skip(param.Offset).Take(param.Take).ToListAsync();
            // Unread here counts individual rows with IsRead false across the whole filtered set,
            // not groups.
            var unreadCount = await query.Where(x => x.IsRead == false).CountAsync();

            var distinctSnils = fssDocFlows.Where(x => !string.IsNullOrEmpty(x.PersonSnils)).Select(x => x.PersonSnils).Distinct().ToList();
            var persons = await _personRepo.SelectAllBySnils(distinctSnils);

            var result = new DocFlows<FssDocFlowItem>
            {
                AllCount = count,
                UnreadCount = unreadCount,
                Data = new List<FssDocFlowItem>()
            };

            foreach (var docFlow in fssDocFlows)
            {
                var resObj = await Convert(docFlow);
                resObj.Person = GetPersonName(persons.Where(x => x.Snils == docFlow.PersonSnils && x.Employee == 1).FirstOrDefault());
                result.Data.Add(resObj);
            }

            return result;
        }

        /// <summary>
        /// Like the notice list it shows one row per GroupGuid, but date ties are broken by Id, and
        /// the default order puts unread groups first.
        /// </summary>
        private async Task<DocFlows<FssDocFlowItem>> GetSickLeaveResult(DocFlowFetchParams param)
        {
            var query = ApplyFetchParams(param);
            query = await AppendSearchParams(query, param);

            var grouped = query.GroupBy(x => x.GroupGuid).Select(x => new
            {
                GroupGuid = x.Key,
                LastUpdateDate = x.Max(p => p.LastUpdateDate)
            });

            var unread = query.GroupBy(x => x.GroupGuid).Where(x => x.Min(p => p.IsRead) == false).Select(x => new
            {
                GroupGuid = x.Key,
                LastUpdateDate = x.Max(p => p.LastUpdateDate),
                IsRead = x.Min(p => p.IsRead)
            });

            var minRead = query.GroupBy(x => x.GroupGuid).Select(x => new
            {
                GroupGuid = x.Key,
                IsRead = x.Min(p => p.IsRead)
            });

            // Rows with the group's latest date are grouped again by (GroupGuid, date) and the
            // highest Id is kept. For example, ids 7 and 9 sharing the newest date leave only 9,
            // so each group yields exactly one row.
            var lastIds = query.Join(grouped,
                    outer => new {outer.GroupGuid, outer.LastUpdateDate},
                    inner => new {inner.GroupGuid, inner.LastUpdateDate},
                    (outer, inner) => new {outer.Id, outer.GroupGuid, outer.LastUpdateDate})
                .GroupBy(x => new {x.GroupGuid, x.LastUpdateDate})
                .Select(x => new
                {
                    Id = x.Max(p => p.Id)
                });

            // Filters the query down to those single rows per group before the read state is
            // merged in.
            query = query.Join(lastIds,
                outer => outer.Id,
                inner => inner.Id,
                (outer, inner) => outer);

            query = query.GroupJoin(minRead,
                docFlow => docFlow.GroupGuid,
                f1 => f1.GroupGuid,
                (docFlow, j2) => new { docFlow = docFlow, j2 = j2 })
                .SelectMany(
                    joined => joined.j2.DefaultIfEmpty(), (joined, f2) => new FssDocFlow
                        {
                            Id = joined.docFlow.Id,
                            BoxName = joined.docFlow.BoxName,
                            DocFlowId = joined.docFlow.DocFlowId,
                            DocFlowType = joined.docFlow.DocFlowType,
                            GroupId = joined.docFlow.GroupId,
                            MainDocumentType = joined.docFlow.MainDocumentType,
                            LastUpdateDate = joined.docFlow.LastUpdateDate,
                            PersonSnils = joined.docFlow.PersonSnils,
                            SickLeaveNumber = joined.docFlow.SickLeaveNumber,
                            SickLeaveAction = joined.docFlow.SickLeaveAction,
                            IsRead = f2.IsRead,
                            DocFlowVisibleState = joined.docFlow.DocFlowVisibleState,
                            DocFlowStateDescription = joined.docFlow.DocFlowStateDescription,
                            GroupGuid = joined.docFlow.GroupGuid,
                        });

            // With no sort column the order is IsRead ascending (false sorts first, so unread
            // groups lead), then newest update, then highest Id; this differs from the None branch
            // of ApplyOrderBy.
            if (param.OrderColumn != OrderBy.None)
            {
                query = ApplyOrderBy(query, param.OrderColumn, param.IsSortDescending);
            }
            else
            {
                query = query
                    .OrderBy(q => q.IsRead)
                    .ThenByDescending(q => q.LastUpdateDate)
                    .ThenByDescending(x => x.Id);
            }

            // Counted from lastIds, which has one entry per group, so AllCount equals the number
            // of groups that match.
            var count = await lastIds.CountAsync();

            if (count == 0)
                return DocFlows<FssDocFlowItem>.GetBaseEmptyObject();

            var fssDocFlows = await query.Skip(param.Offset).Take(param.Take).ToListAsync();
            var unreadCount = await unread.CountAsync();

            var distinctSnils = fssDocFlows.Where(x => !string.IsNullOrEmpty(x.PersonSnils)).Select(x => x.PersonSnils).Distinct().ToList();
            var persons = await _personRepo.SelectAllBySnils(distinctSnils);

            var result = new DocFlows<FssDocFlowItem>
            {
                AllCount = count,
                UnreadCount = unreadCount,
                Data = new List<FssDocFlowItem>()
            };

            foreach (var docFlow in fssDocFlows)
            {
                var resObj = await Convert(docFlow);
                resObj.Person = GetPersonName(persons.Where(x => x.Snils == docFlow.PersonSnils && x.Employee == 1).FirstOrDefault());
                result.Data.Add(resObj);
            }

            return result;
        }

        /// <summary>
        /// Maps a stored flow onto a list item. The result is built synchronously and only wrapped
        /// in a completed task.
        /// </summary>
        public override async Task<FssDocFlowItem> Convert(FssDocFlow docFlow)
        {
            var resObj = new FssDocFlowItem
            {
                GroupId = docFlow.GroupId,
                DocFlowId = docFlow.DocFlowId,
                DocFlowType = docFlow.DocFlowType,
                MainDocumentType = docFlow.MainDocumentType,
                CompanyName = docFlow.OrgName,
                FileName = docFlow.Filename,
                Code = docFlow.DepartmentCode,
                Id = docFlow.Id,
                IsRead = docFlow.IsRead,
                SendDate = docFlow.SendDate,
                Rns = docFlow.Rns,
                Period = _periodNames.GetName(DepartmentType, docFlow.ReportingRange),
                Year = docFlow.ReportingYear,
                DocFlowName = docFlow.DocFlowName,
                BoxName = docFlow.BoxName,
                Snils = docFlow.PersonSnils,
                SickLeave = docFlow.SickLeaveNumber,
                SickLeaveAction = docFlow.SickLeaveAction,
                LastUpdateDate = docFlow.LastUpdateDate,
                Reestr = GetFileNameWithoutExtension(docFlow.Filename),
                GroupGuid = docFlow.GroupGuid
            };
            // Visible state and state description are only filled for sick-leave and requirement
            // rows; for other groups they keep the item's defaults.
            if (
                docFlow.GroupId == FssGroups.SickLeave.Value
                || docFlow.GroupId == FssGroups.Requirement.Value)
            {
                // A null stored state becomes Undefined, so these two groups always carry a
                // concrete value.
                resObj.DocFlowVisibleState = docFlow.DocFlowVisibleState ?? DocFlowVisibleState.Undefined;
                resObj.DocFlowStateDescription = docFlow.DocFlowStateDescription;

                // Only sick-leave rows get the fixed fallback text when the description is null or
                // empty; requirement rows keep the empty value.
                if (string.IsNullOrEmpty(resObj.DocFlowStateDescription))
                {
                    if (docFlow.GroupId == FssGroups.SickLeave.Value)
                    {
                        resObj.DocFlowStateDescription = "Ожидание сведений";
                    }
                }
            }

            return await Task.FromResult(resObj);
        }

        /// <summary>
        /// Null or empty names are returned unchanged, because there is no extension to strip.
        /// </summary>
        private string GetFileNameWithoutExtension(string docFlowFileName)
        {
            if (!string.IsNullOrEmpty(docFlowFileName))
            {
                return Path.GetFileNameWithoutExtension(docFlowFileName);
            }
            else
            {
                return docFlowFileName;
            }
        }

        /// <summary>
        /// Name and Filename are compared in lower case, so the order ignores letter case. Every
        /// other column sorts on its raw value.
        /// </summary>
        protected override IQueryable<FssDocFlow> ApplyOrderBy(IQueryable<FssDocFlow> query, OrderBy column, bool isDescending)
        {
            if (isDescending)
            {
                switch (column)
                {
                    case OrderBy.Name:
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

                    case OrderBy.Rns:
                        return query.OrderByDescending(q => q.Rns);

                    case OrderBy.Filename:
                        return query.OrderByDescending(q => q.Filename.ToLower());

                    // The default key is visible state, then newest update, then highest Id. The
                    // direction flag flips only the visible-state key, so recent rows still come
                    // first.
                    case OrderBy.None:
                    case OrderBy.Default:
                        return query
                            .OrderByDescending(q => q.DocFlowVisibleState)
                            .ThenByDescending(x => x.LastUpdateDate)
                            .ThenByDescending(x => x.Id);

                    // An OrderBy value that no case handles throws instead of returning an
                    // unsorted query.
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
            else
            {
                switch (column)
                {
                    case OrderBy.Name:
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

                    case OrderBy.Rns:
                        return query.OrderBy(q => q.Rns);

                    case OrderBy.Filename:
                        return query.OrderBy(q => q.Filename.ToLower());

                    case OrderBy.None:
                    case OrderBy.Default:
                        return query
                            .OrderBy(q => q.DocFlowVisibleState)
                            .ThenByDescending(x => x.LastUpdateDate)
                            .ThenByDescending(x => x.Id);

                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// Chooses the search rules by GroupId; groups other than sick leave and requirements use
        /// the base search.
        /// </summary>
        protected override async Task<IQueryable<FssDocFlow>> AppendSearchParams(IQueryable<FssDocFlow> query, DocFlowFetchParams param)
        {
            var group = param.GroupId;

            IQueryable<FssDocFlow> result;
            if (param.GroupId == FssGroups.SickLeave.Value)
            {
                result = await SickLeaveSearchParams(query, param);
            }
            else if (param.GroupId == FssGroups.Requirement.Value)
            {
                result = await RequirementsSearchParams(query, param);
            }
            else
            {
                result = await base.AppendSearchParams(query, param);
            }

            return result;
        }

        /// <summary>
        /// Returns the query untouched when there is no search text. Otherwise each match rule is
        /// ORed onto a predicate that starts from false, so a row is kept when any rule holds.
        /// </summary>
        private async Task<IQueryable<FssDocFlow>> SickLeaveSearchParams(IQueryable<FssDocFlow> query, DocFlowFetchParams param)
        {
            if (param.SearchModel == null || string.IsNullOrEmpty(param.SearchModel.CommonSearchString))
                return query;

            // The text is cut to at most 255 characters and written back into the caller's search
            // model, so the caller sees the shortened value afterwards.
            param.SearchModel.CommonSearchString = param.SearchModel.CommonSearchString[..Math.Min(param.SearchModel.CommonSearchString.Length, 255)];

            var search = SanitizeSearch(param.SearchModel.CommonSearchString).ToLower();
            var pattern = $"%{search}%";
            var rightPattern = $"{search}%";
            // Passed as the escape character to LIKE, so a "*" in the pattern escapes the next
            // wildcard.
            var symbol = "*";

            var searchLength = search.Length;

            var predicate = PredicateBuilder.Or<FssDocFlow>(PredicateBuilder.False<FssDocFlow>(), (x => x.Id == -1000));
            // A 32-character value accepted by IsDocFlowId is looked up only as an exact DocFlowId
            // within this box, and the name lookup below is skipped.
            if (searchLength == 32 && IsDocFlowId(search))
            {
                predicate = PredicateBuilder.Or(predicate,
                    q => q.DocFlowId.ToLower() == search && q.BoxName == param.BoxName);

                return query.Where(predicate);
            }

            // Length picks the rules. Under 18 characters: contains on SNILS and sick-leave
            // number. 18 or 19: SNILS prefix plus number contains. Exactly 20: exact SNILS plus
            // number contains. 21 to 31: number contains only. Exactly 32: exact number. Longer
            // text adds nothing here.
            if (searchLength < 18)
            {
                predicate = PredicateBuilder.Or(
                    PredicateBuilder.Or(predicate,
                        q => EF.Functions.Like(q.PersonSnils, pattern, symbol)),
                    q => EF.Functions.Like(q.SickLeaveNumber.ToLower(), pattern, symbol));
            }
            else if (searchLength < 20)
            {
                predicate = PredicateBuilder.Or(
                    PredicateBuilder.Or(predicate,
                        q => EF.Functions.Like(q.PersonSnils, rightPattern, symbol)),
                    q => EF.Functions.Like(q.SickLeaveNumber.ToLower(), pattern, symbol));
            }
            else if (searchLength == 20)
            {
                predicate = PredicateBuilder.Or(
                    PredicateBuilder.Or(predicate, q => q.PersonSnils == search),
                    q => EF.Functions.Like(q.SickLeaveNumber.ToLower(), pattern, symbol));
            }
            else if (searchLength < 32)
            {
                predicate = PredicateBuilder.Or(predicate, q =>
                    EF.Functions.Like(q.SickLeaveNumber.ToLower(), pattern, symbol));
            }
            else if (searchLength == 32)
            {
                predicate = PredicateBuilder.Or(predicate, q => q.SickLeaveNumber.ToLower() == search);
            }

            // True when the search holds at least one digit; any digit turns off the name lookup
            // below.
            var isDigits = search.ToCharArray().Any(char.IsDigit);

            // Split with an empty separator array breaks on whitespace, so "abc def" queries
            // persons once for "abc" and once for "def". Each returned non-empty SNILS adds an
            // exact match on the row's lower-cased PersonSnils.
            if (searchLength <= 180 && !isDigits)
            {
                foreach (var searchString in search.Split(Array.Empty<char>()))
                {
                    var persons = await _personRepo.SelectNaturalPerson(searchString);

                    foreach (var person in persons)
                    {
                        if (!String.IsNullOrEmpty(person.Snils))
                            predicate = PredicateBuilder.Or(predicate, q => q.PersonSnils.ToLower() == person.Snils);
                    }
                }
            }

            return query.Where(predicate);
        }

        /// <summary>
        /// Same truncation, sanitising and exact DocFlowId shortcut as the sick-leave search, but
        /// the rules match the department code, Rns, flow name and document type.
        /// </summary>
        private async Task<IQueryable<FssDocFlow>> RequirementsSearchParams(IQueryable<FssDocFlow> query, DocFlowFetchParams param)
        {
            if (param.SearchModel == null || string.IsNullOrEmpty(param.SearchModel.CommonSearchString))
                return query;

            param.SearchModel.CommonSearchString = param.SearchModel.CommonSearchString[..Math.Min(param.SearchModel.CommonSearchString.Length, 255)];

            var search = SanitizeSearch(param.SearchModel.CommonSearchString).ToLower();
            var pattern = $"%{search}%";
            var searchLength = search.Length;

            var predicate = PredicateBuilder.Or<FssDocFlow>(PredicateBuilder.False<FssDocFlow>(), (x => x.Id == -1000));

            if (searchLength == 32 && IsDocFlowId(search))
            {
                predicate = PredicateBuilder.Or(predicate,q => q.DocFlowId.ToLower() == search && q.BoxName == param.BoxName);
                return query.Where(predicate);
            }

            // DepartmentCode: under 10 characters is a contains match, exactly 10 is exact, and
            // longer text adds no rule. For example, "12345" is searched as a substring, while a
            // 10-character value must match exactly.
            if (searchLength >= 10)
            {
                if (searchLength == 10)
                {
                    predicate = PredicateBuilder.Or(predicate, q => q.DepartmentCode.ToLower() == search);
                }
            }
            else
            {
                predicate = PredicateBuilder.Or(predicate, q => EF.Functions.Like(q.DepartmentCode.ToLower(), pattern));
            }

            // Rns follows the same pattern with a limit of 32: contains below it, exact at it,
            // nothing above it.
            if (searchLength >= 32)
            {
                if (searchLength == 32)
                {
                    predicate = PredicateBuilder.Or(predicate, q => q.Rns.ToLower() == search);
                }
            }
            else
            {
                predicate = PredicateBuilder.Or(predicate, q => EF.Functions.Like(q.Rns.ToLower(), pattern));
            }

            // DocFlowName uses a limit of 255. Because the text was cut to 255 before sanitising,
            // it can reach that length but not exceed it.
            if (searchLength >= 255)
            {
                if (searchLength == 255)
                {
                    predicate = PredicateBuilder.Or(predicate, q => q.DocFlowName.ToLower() == search);
                }
            }
            else
            {
                predicate = PredicateBuilder.Or(predicate, q => EF.Functions.Like(q.DocFlowName.ToLower(), pattern));
            }

            // If the search text is a substring of the first fixed word, rows with the first
            // MainDocumentType set match. Otherwise the second word and its set are tried, so text
            // found in both words only adds the first set.
            if ("камеральная".Contains(search))
            {
                predicate = PredicateBuilder.Or(predicate, q => new[] { 12, 13, 14, 16 }.Contains(q.MainDocumentType));
            }
            else if ("выездная".Contains(search))
            {
                predicate = PredicateBuilder.Or(predicate, q => new[] { 17, 18, 19, 21 }.Contains(q.MainDocumentType));
            }

            return query.Where(predicate);
        }

        /// <summary>
        /// Returns null when there is no record or when last, first and patronymic names are all
        /// empty, so such items carry no Person.
        /// </summary>
        private FssPerson GetPersonName(NaturalPerson natParson)
        {
            if (natParson == null) return null;
            if (natParson.LastNameEmpty() && natParson.FirstNameEmpty() && natParson.PatronymicEmpty()) return null;
            return new FssPerson
            {
                LastName = natParson.LastName,
                FirstName = natParson.FirstName,
                Patronymic = natParson.Patronymic
            };
        }
    }
}
