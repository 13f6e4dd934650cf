/*
 * Serves lookups of organizations, employees and exchange directions over routes under
 * api/organizations. Each handler passes a short description of the operation and an async
 * delegate to the injected error processor, which runs the delegate and produces the handler
 * result. The delegate loads data from the organization provider or the directions repository and
 * wraps it in OkResult. The constructor sets the three dependencies once, and the handlers only
 * read them.
 */
using System.Linq;
using System.Threading.Tasks;
using OrgProvider.Interface;
using Router.Interfaces.ErrorProcessing;
using Router.Interfaces.Results;
using Router.Shared;
using Router.Shared.Attributes;
using Db.Interfaces.MainDb.Repo.Directions;

namespace Router.OrgProvider
{
    [TxRoute("api/organizations")]
    public class ListOfOrgController : RouteHandlerBase
    {
        private readonly IOrgProvider _orgProvider;
        private readonly IHandleErrorProcessor _errorHandler;
        private readonly IDirectionsFnsRepo _directionsFnsRepo;

        public ListOfOrgController(IOrgProvider orgProvider, IHandleErrorProcessor errorHandler, IDirectionsFnsRepo directionsFnsRepo)
        {
            _orgProvider = orgProvider;
            _errorHandler = errorHandler;
            _directionsFnsRepo = directionsFnsRepo;
        }

        /// <summary>
        /// Unlike the other handlers, this attribute names no route segment of its own.
        /// </summary>
        [TxRoute]
        public async Task<IHandlerResult> All(string searchText = null)
        {
            return await _errorHandler.ProcessErrorAsync("получения списка организаций",
                async () =>
                {
                    var response = await _orgProvider.LoadAllOrganization(searchText);
                    return OkResult(response);
                }
            );
        }

        [TxRoute("allowSend")]
        public Task<IHandlerResult> AllowSend(string searchText = null)
        {
            return _errorHandler.ProcessErrorAsync("получения списка организаций",
                async () =>
                {
                    // searchText is passed through unchanged, including its null default.
                    var response = await _orgProvider.LoadOnlyOrgThatCanSendToFns(searchText);
                    return OkResult(response);
                });
        }

        [TxRoute("person")]
        public Task<IHandlerResult> GetPersonList(string searchText = null)
        {
            return _errorHandler.ProcessErrorAsync("получения списка сотрудников",
                async () =>
                {
                    var response = await _orgProvider.LoadPersonList(searchText);
                    return OkResult(response);
                });
        }

        [TxRoute("ifns")]
        public Task<IHandlerResult> GetIFns(string boxName)
        {
            return _errorHandler.ProcessErrorAsync("получения направлений обмена для организации",
                async () =>
                {
                    // Distinct drops repeated direction codes that the repository returns for the
                    // box, and ToList materializes them before they go to OkResult.
                    var response = (await _directionsFnsRepo.GetAllIFnsDirectionCodeExcludePfs(boxName)).Distinct().ToList();
                    return OkResult(response);
                });
        }
    }
}
