/*
 * Puts the shared content-loading controller under the api/fss route for FSS document flows,
 * handing the temp-folder operator and the content preparer to its base class.
 */
using Db.Interfaces.Entities.MainDb.DocFlows.Fss;
using Services.Shared.Interfaces.Generics;
using Controller.Shared;
using Microsoft.AspNetCore.Mvc;
using TempFldOperator.Interfaces;

namespace Router.Fss.Controllers
{
	[Route("api/fss")]
	public class ContentLoadingController : ContentLoadingControllerBase<FssDocFlow>
	{
		public ContentLoadingController(ITempFldOperator tempFldOperator, IContentPreparer<FssDocFlow> contentPreparer) 
			: base(tempFldOperator, contentPreparer)
		{ }
	}
}
