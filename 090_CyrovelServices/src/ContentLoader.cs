using Microsoft.Extensions.Logging;
using Services.Shared.Generics;
using Services.Shared.Interfaces.Generics;

namespace Cyrovel.Services
{
    /// <summary>
    /// Binds the shared loader to Cyrovel doc flows; all behaviour comes from ContentLoaderBase.
    /// </summary>
    public class ContentLoader : ContentLoaderBase<Db.Interfaces.Entities.MainDb.DocFlows.Cyrovel.CyrovelDocFlow>
    {
        public ContentLoader(ILogger<ContentLoader> logger, IContentPreparer<Db.Interfaces.Entities.MainDb.DocFlows.Cyrovel.CyrovelDocFlow> contentPreparer) : base(logger, contentPreparer)
        {
        }
    }
}
