/*
 * Puts the shared content pre-loader under api/fss for FSS document flows through TxRoute, handing
 * the pre-fetcher and the error processor to the base controller.
 */
using Controller.Shared;
using Db.Interfaces.Entities.MainDb.DocFlows.Fss;
using Router.Interfaces.ErrorProcessing;
using Router.Shared;
using Router.Shared.Attributes;
using Services.Shared.Interfaces.Generics;

namespace Router.Fss.Controllers
{
	[TxRoute("api/fss")]
	public class ContentPreLoaderController : ContentPreLoaderControllerBase<FssDocFlow>
	{
		public ContentPreLoaderController(IContentPreFetcher<FssDocFlow> fetcher, IHandleErrorProcessor errorProcessor) 
			: base(fetcher, errorProcessor)
		{ }
	}
}
