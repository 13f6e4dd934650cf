/*
 * Answers count and paged-list queries over powers of attorney kept in two stores: a repository of
 * XML-backed records and an electronic repository. LoadIdByType collects the ids for one PoAType,
 * each tagged with the store it came from. CountOfPoA counts these lists per type. LoadByParams
 * pages the list, loads electronic records through LoadNewElectronPoA, and loads XML records
 * through IPoAStorageAdapterInternal and the output mapper. The warning cutoff is recomputed on
 * every call as the current local time plus 30 days.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Common.Interfaces.Enums;
using Db.Interfaces.PoADb.Repo;
using Microsoft.Extensions.Logging;
using PoA.Common.BaseTypes.Enums;
using PoA.Interface.Mapper;
using PoA.Interface.Models.ListOf;
using PoA.Interface.Models.Support;
using PoA.Interface.StorageAdapter;
using Router.PoA.Models.Response.Sup;

namespace PoA.Services.Impl
{
    public class PoAStorageAdapter : IPoAStorageAdapter
    {
        private readonly ILogger<PoAStorageAdapter> _logger;
        private readonly IPoAStorageAdapterInternal _poAStorageAdapter;
        private readonly IOutDataMapper _outDataMapper;
        private readonly IElectronPoARepo _electronPoARepo;
        private readonly IPowerOfAttorneyRepo _powerOfAttorneyRepo;
        /// <summary>
        /// Days ahead of now used by GetTimeAboutWarning; a call made on day D gives a cutoff of D
        /// plus 30.
        /// </summary>
        private readonly int _timeAboutWarning = 30;

        public PoAStorageAdapter(ILogger<PoAStorageAdapter> logger, IPoAStorageAdapterInternal poAStorageAdapter, IOutDataMapper outDataMapper, IElectronPoARepo electronPoARepo, IPowerOfAttorneyRepo powerOfAttorneyRepo)
        {
            _logger = logger;
            _poAStorageAdapter = poAStorageAdapter;
            _outDataMapper = outDataMapper;
            _electronPoARepo = electronPoARepo;
            _powerOfAttorneyRepo = powerOfAttorneyRepo;
        }

        /// <summary>
        /// Loads the full id list for every PoAType value and keeps only its Count. Each call
        /// therefore queries the repositories for every type: Allow uses one query, while Warning
        /// and Deny use two each.
        /// </summary>
        public async Task<ListOfPoaCount> CountOfPoA(string searchText)
        {
            // The cutoff is computed once, so every type is counted against the same instant.
            var time = GetTimeAboutWarning();
            var res = new ListOfPoaCount { ByType = new Dictionary<PoAType, int>() };
            foreach (var typeOfLoad in Enum.GetValues<PoAType>())
            {
                res.ByType.Add(typeOfLoad, (await LoadIdByType(time, typeOfLoad, searchText)).Count);
            }

            res.AllCount = res.ByType.Sum(q => q.Value);
            return res;
        }

        /// <summary>
        /// Returns the total number of matches together with one page of declarations built from
        /// both stores.
        /// </summary>
        public async Task<(int total, List<PoADeclaration> data)> LoadByParams(IListOfPoARequestParams requestParams)
        {
            try
            {
                // The whole matching id list is loaded and then paged in memory, so the total
                // reflects every match, not just the page.
                var allInfo = await LoadIdByType(GetTimeAboutWarning(), requestParams.TypeOfPoA, requestParams.SearchText);
                if (allInfo.Count == 0)
                {
                    return (0, new List<PoADeclaration>());
                }

                // A request for zero items returns a total of 0 rather than the real match count.
                if (requestParams.Count == 0)
                {
                    return (0, new List<PoADeclaration>());
                }

                var allCount = allInfo.Count;

                var resObject = new List<PoADeclaration>();

                // Example: with 25 ids, an Offset of 20 and a Count of 10 give the last 5 ids.
                // Electronic records are appended before XML ones, so the order within a page can
                // differ from the order of the id list.
                var outInfo = allInfo.Skip(requestParams.Offset).Take(requestParams.Count).ToList();
                resObject.AddRange(await LoadNewElectronPoA(outInfo.Where(q => q.Key == TypeOfDb.ElectronPoa).Select(q => q.Value).ToList()));

                // The internal adapter drops XML entries it cannot parse, so a page can hold fewer
                // items than requested while the total still counts them.
                resObject.AddRange(_outDataMapper.Map(await _poAStorageAdapter.DetectAndLoadFromXml(outInfo.Where(q => q.Key == TypeOfDb.ProxyProxy).Select(q => q.Value).ToList())));
                return (allCount, resObject);
            }
            catch (Exception e)
            {
                // Any failure is logged and produces an empty page with a total of 0, including a
                // malformed electronic id or an unhandled PoAType.
                _logger.LogError(e, "Ошибка при конвертировании данных!");
                return (0, new List<PoADeclaration>());
            }
        }

        /// <summary>
        /// Electronic Guid ids are carried as strings here and parsed back in LoadNewElectronPoA.
        /// Allow draws only from the power-of-attorney repository.
        /// </summary>
        private async Task<List<KeyValuePair<TypeOfDb, string>>> LoadIdByType(DateTime timeAboutWarning, PoAType typeToLoad, string searchText = null)
        {
            switch (typeToLoad)
            {
                case PoAType.Allow:
                    // Allow draws only on the power-of-attorney repository and passes the warning
                    // cutoff.
                    return (await _powerOfAttorneyRepo.SelectIdNormal(timeAboutWarning, searchText, true)).Select(id => new KeyValuePair<TypeOfDb, string>(TypeOfDb.ProxyProxy, id)).ToList();
                case PoAType.Warning:
                {
                    var resObj = (await _powerOfAttorneyRepo.SelectIdOfExpireTimeLater(timeAboutWarning, searchText, true)).Select(id => new KeyValuePair<TypeOfDb, string>(TypeOfDb.ProxyProxy, id)).ToList();
                    // Electronic warning ids are fetched without the cutoff, using only the search
                    // text.
                    resObj.AddRange((await _electronPoARepo.SelectIdOfWarningWithSearchText(searchText)).Select(q => q.ToString()).Select(id => new KeyValuePair<TypeOfDb, string>(TypeOfDb.ElectronPoa, id)));
                    return resObj;
                }
                case PoAType.Deny:
                {
                    // Deny takes expired power-of-attorney ids with no cutoff, plus electronic ids
                    // in an error state.
                    var resObj = (await _powerOfAttorneyRepo.SelectIdOfExpired(searchText, true)).Select(id => new KeyValuePair<TypeOfDb, string>(TypeOfDb.ProxyProxy, id)).ToList();
                    resObj.AddRange((await _electronPoARepo.SelectIdOfErrorWithSearchText(searchText)).Select(q => q.ToString()).Select(id => new KeyValuePair<TypeOfDb, string>(TypeOfDb.ElectronPoa, id)));
                    return resObj;
                }
                default:
                    // In LoadByParams this exception is caught and becomes an empty result; in
                    // CountOfPoA it propagates to the caller.
                    throw new ArgumentOutOfRangeException(nameof(typeToLoad), typeToLoad, null);
            }
        }

        /// <summary>
        /// A null or empty list returns an empty result without querying the repository. Guid.Parse
        /// throws FormatException for a malformed id.
        /// </summary>
        private async Task<List<PoADeclaration>> LoadNewElectronPoA(List<string> idOfExistInfo)
        {
            if (idOfExistInfo == null)
            {
                return new List<PoADeclaration>();
            }

            if (idOfExistInfo.Count == 0)
            {
                return new List<PoADeclaration>();
            }

            var res = await _electronPoARepo.SelectListById(idOfExistInfo.ConvertAll(Guid.Parse));
            var objOfOut = new List<PoADeclaration>();
            foreach (var fromDb in res)
            {
                // Both parties are always marked OrgType.UL. Because && binds tighter than ||,
                // ExtendedInfo needs non-empty ErrorText only for Error; WaitDocuments,
                // WarningAnnulled and Annuled set it regardless.
                objOfOut.Add(new PoADeclaration
                {
                    To = new TrustedPartsDeclaration
                    {
                        Inn = fromDb.RepresentativeInn,
                        CompanyName = fromDb.RepresentativeName,
                        OrgType = OrgType.UL
                    },
                    From = new TrustedPartsDeclaration
                    {
                        Inn = fromDb.PrincipalInn,
                        CompanyName = fromDb.PrincipalName,
                        OrgType = OrgType.UL
                    },
                    ExpireDate = fromDb.ExpireDate,
                    BeginDate = fromDb.BeginDate,
                    Number = fromDb.Number,
                    Id = fromDb.Id.ToString(),
                    Status = fromDb.Status,
                    ExtendedInfo = fromDb.Status == PoAStatus.WaitDocuments || fromDb.Status == PoAStatus.WarningAnnulled || fromDb.Status == PoAStatus.Annuled || fromDb.Status == PoAStatus.Error && !string.IsNullOrEmpty(fromDb.ErrorText)
                });
            }

            return objOfOut;
        }

        private DateTime GetTimeAboutWarning()
        {
            // Uses local time, not UTC.
            return DateTime.Now.AddDays(_timeAboutWarning);
        }
    }
}
