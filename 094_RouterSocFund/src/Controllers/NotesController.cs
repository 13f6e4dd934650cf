/*
 * Binds the shared notes controller base to SocFundComment records, passing the error handler,
 * logger and comments repository through and supplying how a new comment entity is built.
 */
using System;
using Controller.Shared;
using Db.Interfaces.Entities.MainDb.Comments;
using Db.Interfaces.MainDb.Base;
using Microsoft.Extensions.Logging;
using Router.Interfaces.ErrorProcessing;
using Router.Shared.Attributes;

namespace Router.SocFund.Controllers
{
    [TxRoute(Constants.ApiSocFundRoute)]
    public class NotesController : NotesControllerBase<SocFundComment>
    {
        public NotesController(IHandleErrorProcessor mainRefErrorHandler, 
            ILogger<NotesController> logger,
            ICommentsRepo<SocFundComment> commentsRepo) 
            : base(mainRefErrorHandler, logger, commentsRepo)
        {
        }

        /// <summary>
        /// Only builds a SocFundComment from the three arguments; nothing is stored and no other
        /// fields are set here.
        /// </summary>
        protected override SocFundComment CreateComment(long idDocFlow, string comment, DateTime date)
        {
            var soc_note_comment = new SocFundComment();
            soc_note_comment.IdDocFlow = idDocFlow;
            soc_note_comment.Comment = comment;
            soc_note_comment.Date = date;
            return soc_note_comment;
        }
    }
}
