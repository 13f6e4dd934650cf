/*
 * Binds the shared content-loading base to FSS document flows. It passes the logger and the FSS
 * content preparer straight through and adds no behaviour of its own.
 */
using Db.Interfaces.Entities.MainDb.DocFlows.Fss;
using Microsoft.Extensions.Logging;
using Services.Shared.Generics;
using Services.Shared.Interfaces.Generics;

namespace Fss.Services
{
    public class ContentLoader : ContentLoaderBase<FssDocFlow>
    {
        public ContentLoader(
            ILogger<ContentLoader> logger,
            IContentPreparer<FssDocFlow> contentPreparer)
            : base(logger, contentPreparer)
        {
        }
    }
}
