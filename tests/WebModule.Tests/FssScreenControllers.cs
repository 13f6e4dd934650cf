using System;
using Controller.Shared;
using Db.Interfaces.Entities.MainDb.Comments;
using Db.Interfaces.Entities.MainDb.DocFlows.Fss;
using Db.Interfaces.MainDb.Base;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using Router.Interfaces.ErrorProcessing;
using Router.Shared.Attributes;
using Services.Shared.Interfaces.Generics;
using TempFldOperator.Interfaces;

namespace WebModule.Tests
{
    // The FSS screen's controllers over 025's bases, as the department router (018) declares them. The in-process
    // ones stand under api/test/fss so that they never meet 018's routes; the HTTP one stands where the links of
    // 145's pre-fetcher point.

    [TxRoute("api/test/fss")]
    public class FssNotesController : NotesControllerBase<FssComment>
    {
        public FssNotesController(IHandleErrorProcessor mainRefErrorHandler, ILogger<FssNotesController> logger, ICommentsRepo<FssComment> commentsRepo)
            : base(mainRefErrorHandler, logger, commentsRepo)
        {
        }

        protected override FssComment CreateComment(long idDocFlow, string comment, DateTime date) =>
            new FssComment { IdDocFlow = idDocFlow, Comment = comment, Date = date };
    }

    [TxRoute("api/test/fss")]
    public class FssContentPreLoaderController : ContentPreLoaderControllerBase<FssDocFlow>
    {
        public FssContentPreLoaderController(IContentPreFetcher<FssDocFlow> fetcher, IHandleErrorProcessor errorProcessor)
            : base(fetcher, errorProcessor)
        {
        }
    }

    [Route("api/fss")]
    public class FssContentLoadingController : ContentLoadingControllerBase<FssDocFlow>
    {
        public FssContentLoadingController(ITempFldOperator tempFldOperator, IContentPreparer<FssDocFlow> contentPreparer)
            : base(tempFldOperator, contentPreparer)
        {
        }
    }
}
