/*
 * Loads Social Fund document flow content by binding the shared content loader base to
 * SocFundDocFlow. The class adds no behaviour of its own.
 */
using Db.Interfaces.Entities.MainDb.DocFlows.SocFund;
using Microsoft.Extensions.Logging;
using Services.Shared.Generics;
using Services.Shared.Interfaces.Generics;

namespace SocFund.Services
{
    /// <summary>
    /// Загрузка контента документооборотов Соцфонда
    /// </summary>
    public class ContentLoader : ContentLoaderBase<SocFundDocFlow>
    {
        /// <summary>
        /// Hands its logger and the Social Fund content preparer to the base unchanged.
        /// </summary>
        public ContentLoader(ILogger<ContentLoader> logger, IContentPreparer<SocFundDocFlow> contentPreparer)
            : base(logger, contentPreparer)
        {
        }
    }
}
