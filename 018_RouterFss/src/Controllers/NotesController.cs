/*
 * Ties the shared notes controller to FSS comments under api/fss. It supplies CreateComment, which
 * builds an FssComment from a docflow id, the comment text and a date.
 */
using System;
using Db.Interfaces.Entities.MainDb.Comments;
using Microsoft.Extensions.Logging;
using Controller.Shared;
using Db.Interfaces.MainDb.Base;
using Router.Interfaces.ErrorProcessing;
using Router.Shared.Attributes;

namespace Router.Fss.Controllers
{
	[TxRoute("api/fss")]
	public class NotesController : NotesControllerBase<FssComment>
	{
		public NotesController(IHandleErrorProcessor mainRefErrorHandler, ILogger<NotesController> logger, ICommentsRepo<FssComment> commentsRepo) 
			: base(mainRefErrorHandler, logger, commentsRepo)
		{ }

		/// <summary>
		/// Only fills the three fields. The id of the new entity is left to the repository.
		/// </summary>
		protected override FssComment CreateComment(long idDocFlow, string comment, DateTime date)
		{
			return new FssComment
			{
				IdDocFlow = idDocFlow,
				Comment = comment,
				Date = date
			};
		}
	}
}
