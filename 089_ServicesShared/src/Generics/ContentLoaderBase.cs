/*
 * Ties the non-generic content loader to one doc-flow type. A loader is then resolved per TDocFlow
 * and takes only the content preparer for that same type.
 */
using Db.Interfaces.Entities.MainDb.DocFlows;
using Microsoft.Extensions.Logging;
using Services.Shared.Interfaces.Generics;

namespace Services.Shared.Generics
{
    /// <summary>
    /// Скачивание контента по ссылке страницы через подготовителя контента отдела
    /// </summary>
    public abstract class ContentLoaderBase<TDocFlow> : ContentLoaderBase, IContentLoader<TDocFlow>
        where TDocFlow : DocFlowBase
    {
        /// <summary>
        /// The typed logger and preparer go on to the non-generic base constructor.
        /// </summary>
        protected ContentLoaderBase(ILogger<ContentLoaderBase<TDocFlow>> logger, IContentPreparer<TDocFlow> contentPreparer)
            : base(logger, contentPreparer)
        {
        }
    }
}
