using Controller.Shared;
using Db.Interfaces.Entities.MainDb.Comments;
using Db.Interfaces.MainDb.Base;
using Microsoft.Extensions.Logging;
using Router.Interfaces.ErrorProcessing;
using Router.Cyrovel;
using Router.Shared.Attributes;
using System;

namespace Router.Cyrovel.Controllers
{
    [TxRoute("api/cyrovel")]
    public class NotesController : NotesControllerBase<CyrovelComment>
    {
        public NotesController(
            IHandleErrorProcessor mainRefErrorHandler,
            ILogger<NotesController> logger,
            ICommentsRepo<CyrovelComment> commentsRepo) : base(mainRefErrorHandler, logger, commentsRepo)
        {
        }

        /// <summary>
        /// Hook the base class uses to build a note entity. Only these three fields are set, so
        /// other CyrovelComment properties keep their defaults. The date is stored as given, with
        /// no conversion.
        /// </summary>
        protected override CyrovelComment CreateComment(long idDocFlow, string comment, DateTime date)
        {
            return new CyrovelComment
            {
                IdDocFlow = idDocFlow,
                Comment = comment,
                Date = date
            };
        }
    }
}
