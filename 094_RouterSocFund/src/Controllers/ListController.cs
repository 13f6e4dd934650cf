/*
 * Serves SocFund doc-flow lists through the shared list controller base and adds a children
 * endpoint. GetChildren reads a JSON body holding an id, loads that doc flow with its Children
 * from the repository without change tracking, and maps each child to a SocFundDocFlowItem via
 * ConvertChild. ConvertChild looks up a display form of the report range in the dictionary
 * service, keeping the raw value if the lookup throws.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Controller.Shared;
using Controller.Shared.Infrastructure;
using Db.Interfaces.Entities.MainDb.DocFlows.SocFund;
using Db.Interfaces.MainDb.Base;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using Router.Interfaces.ErrorProcessing;
using Router.Interfaces.Results;
using Router.Shared.Attributes;
using Router.Shared.Support.WebView;
using Services.Shared.Interfaces;
using Common.Interfaces.MkDictionary;
using Microsoft.EntityFrameworkCore;
using Router.SocFund.Models;
using Services.Shared.Models;
using SocFund.Services.Models;

namespace Router.SocFund.Controllers
{
    [TxRoute(Constants.ApiSocFundRoute)]
    public class ListController : ListControllerBase<SocFundDocFlow, SocFundDocFlowItem>
    {
        private readonly IDocFlowsRepo<SocFundDocFlow> _docFlowsRepo;
        private readonly IMkDictionaryEx _mkDictionaryEx;

        public ListController(IHandleErrorProcessor errorProcessor,
            IGroupCollector<SocFundDocFlow> groupCollector, 
            IDocFlowListCollector<SocFundDocFlow, SocFundDocFlowItem> docFlowCollector,
            IDocFlowsRepo<SocFundDocFlow> docFlowsRepo,
            IMkDictionaryEx mkDictionaryEx)
            : base(errorProcessor, groupCollector, docFlowCollector)
        {
            _docFlowsRepo = docFlowsRepo;
            _mkDictionaryEx = mkDictionaryEx;
        }

        /// <summary>
        /// Получает список дочерних документов
        /// </summary>
        [TxRoute("children")]
        public async Task<IHandlerResult> GetChildren([FromBody] RouteMessage message)
        {
            return await ErrorProcessor.ProcessErrorAsync(OperationDesc.DocFlowsChildren, async () =>
            {
                // Newtonsoft matches property names case-insensitively by default, so a body like
                // {"id":42} fills Id with 42.
                var docFlowModel = JsonConvert.DeserializeObject<SocFuncDocFlowModel>(message.Body);
                // A JSON null body gives a null model; this and each later empty case returns
                // OkResult with no payload.
                if (docFlowModel == null) return OkResult();
                // SingleOrDefaultAsync returns null when no row has the id and throws if more than
                // one does.
                var docFlow = await _docFlowsRepo.DbSet.AsNoTracking()
                    .Include(x => x.Children)
                    .SingleOrDefaultAsync(x => x.Id == docFlowModel.Id);
                if (docFlow == null) return OkResult();

                var children = docFlow.Children;

                if (children == null || !children.Any()) return OkResult();
                var retVal = children.Select(x =>
                {
                    return ConvertChild(docFlow, x);
                }).ToList();
                return OkResult(retVal);
            });


        }

        /// <summary>
        /// Each item takes Id and IsRead from the parent doc flow, and Name, ReportYear and
        /// TypeDescription from the child.
        /// </summary>
        private SocFundDocFlowItem ConvertChild(SocFundDocFlow docFlow, SocFundChildren child)
        {
            var reportRage = child.ReportRange;
            try
            {
                // Maps the raw range through the Pfr dictionary keyed by the child's Knd; any
                // exception leaves the raw ReportRange in place.
                reportRage = _mkDictionaryEx.GetValue(ZalneTro.Abstractions.Abstract.DepartmentType.Pfr, reportRage, child.Knd);
            }
            catch (Exception)
            {
            }

            var retVal = new SocFundDocFlowItem
            {
                Id = docFlow.Id,
                IsRead = docFlow.IsRead,
                Name = child.Name,
                ReportRange = reportRage,
                ReportYear = child.ReportYear,
                TypeDescription = child.TypeDescription
            };
            return retVal;
        }

        protected override bool NeedSanitizeString()
        {
            return false;
        }
    }
}
