/*
 * Serves counts and a paged list of power-of-attorney records through the storage adapter. Count
 * maps the adapter's count result to EntitiesCount with AutoMapper. Get builds request parameters
 * from query values, loads one page and reports whether more pages follow. Both run inside the
 * error processor's wrapper.
 */
using System.Threading.Tasks;
using AutoMapper;
using PoA.Common;
using PoA.Common.BaseTypes.Enums;
using PoA.Interface.StorageAdapter;
using PoA.Mapper.Models.Impl.Support;
using Router.Interfaces.ErrorProcessing;
using Router.Interfaces.Results;
using Router.PoA.Models.Response;
using Router.Shared;
using Router.Shared.Attributes;
using Router.Shared.Support.WebView;

namespace Router.PoA
{
    [TxRoute("api/poa")]
    public class ListController : RouteHandlerBase
    {
        private readonly IMapper _mapper;
        private readonly IHandleErrorProcessor _poAErrorHandler;
        private readonly IPoAStorageAdapter _poAStorageAdapter;

        public ListController(
            IMapper mapper,
            IPoAStorageAdapter poAStorageAdapter,
            IHandleErrorProcessor poAErrorHandler)
        {
            _mapper = mapper;
            _poAStorageAdapter = poAStorageAdapter;
            _poAErrorHandler = poAErrorHandler;
        }

        [TxRoute("count")]
        public async Task<IHandlerResult> Count(string searchText = null)
        {
            return await _poAErrorHandler.ProcessErrorAsync(
                OperationPartDesc.PoACountReceived,
                async () =>
                    {
                        // searchText may be null; the same filter is passed to the adapter
                        // unchanged.
                        var poaWarnCount = await _poAStorageAdapter.CountOfPoA(searchText);

                        var entitiesCount = _mapper.Map<EntitiesCount>(poaWarnCount);

                        return OkResult(entitiesCount);
                    });
        }

        /// <summary>
        /// With no parameters the defaults give the first 50 records of the "warning" type.
        /// </summary>
        [TxRoute]
        public async Task<IHandlerResult> Get(
            int offset = 0,
            int take = 50,
            string type = "warning",
            string searchText = null)
        {
            return await _poAErrorHandler.ProcessErrorAsync(
                OperationPartDesc.PoAReceived,
                async () =>
                    {
                        // Parsing the type ignores case, so "Warning" and "warning" both match; a
                        // value that names no PoAType throws ArgumentException inside the wrapper.
                        var responseData = await _poAStorageAdapter.LoadByParams(
                                                       new ListOfPoARequestParams
                                                           {
                                                               Count = take,
                                                               TypeOfPoA = System.Enum.Parse<PoAType>(type, true),
                                                               Offset = offset,
                                                               SearchText = searchText
                                                           });

                        // With no matching records the response carries only the zero count and no
                        // Data.
                        if (responseData.total == 0)
                        {
                            return OkResult(
                                new PoaResponseMessage
                                    {
                                        Count = responseData.total,
                                        Next = false
                                    });
                        }

                        // Next is true while records remain past this page. For example, total
                        // 120, offset 50 and take 50 give 120 > 100, so Next is true; total 100
                        // gives false.
                        var response = new PoaResponseMessage
                                           {
                                               Count = responseData.total,
                                               Data = responseData.data,
                                               Next = responseData.total > offset + take
                                           };

                        return OkResult(response);
                    });
        }
    }
}
