using System.Collections.Generic;

namespace EdoHandler.Regulations.Handlers.UserRequests.Departments.Base.Interfaces
{
    /// <summary>
    /// Client certificate thumbprints chosen per box and direction, kept between requests.
    /// </summary>
    public interface ICertificateCacheService<TDocFlow>
    {
        IDictionary<string, string> Thumbprints { get; }
    }
}
