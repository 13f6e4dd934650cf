/*
 * Specializes the shared content loader for RPN document flows, passing the logger and RPN content
 * preparer straight to the generic base.
 */
using Db.Interfaces.Entities.MainDb.DocFlows.Rpn;
using Microsoft.Extensions.Logging;
using Services.Shared.Generics;
using Services.Shared.Interfaces.Generics;

namespace Rpn.Services
{
    public class ContentLoader : ContentLoaderBase<RpnDocFlow>
    {
        public ContentLoader(ILogger<ContentLoader> logger, IContentPreparer<RpnDocFlow> contentPreparer)
            : base(logger, contentPreparer)
        {
        }
    }
}
