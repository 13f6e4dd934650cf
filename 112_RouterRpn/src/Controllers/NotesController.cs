/*
 * Specializes the shared notes controller for RpnComment under the "api/rpn" prefix, adding only
 * the factory that turns a doc flow id, comment text and date into an RpnComment.
 */
using Controller.Shared;
using Db.Interfaces.Entities.MainDb.Comments;
using Db.Interfaces.MainDb.Base;
using Microsoft.Extensions.Logging;
using Router.Interfaces.ErrorProcessing;
using Router.Shared.Attributes;
using System;

namespace Router.Rpn.Controllers
{
    /// <summary>
    /// Controller to post notes
    /// </summary>
    [TxRoute(Constants.ApiRpnRoute)]
    public class NotesController : NotesControllerBase<RpnComment>
    {
        public NotesController(IHandleErrorProcessor mainRefErrorHandler, ILogger<NotesController> logger,
            ICommentsRepo<RpnComment> commentsRepo) : base(mainRefErrorHandler, logger, commentsRepo)
        {
        }

        /// <summary>
        /// Only IdDocFlow, Comment and Date are set from the arguments; any other RpnComment
        /// properties keep their initial values.
        /// </summary>
        protected override RpnComment CreateComment(long idDocFlow, string comment, DateTime date) =>
            new()
            {
                IdDocFlow = idDocFlow,
                Comment = comment,
                Date = date
            };
    }
}
