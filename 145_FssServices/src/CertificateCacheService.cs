/*
 * Holds a concurrent map of string keys to thumbprint strings for FSS document flows. It is
 * exposed through a plain dictionary interface, and Di registers it as a singleton.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using Db.Interfaces.Entities.MainDb.DocFlows.Fss;
using EdoHandler.Regulations.Handlers.UserRequests.Departments.Base.Interfaces;

namespace Fss.Services
{
    public class CertificateCacheService : ICertificateCacheService<FssDocFlow>
    {
        private readonly ConcurrentDictionary<string, string> _thumbprints = new();

        public IDictionary<string, string> Thumbprints => _thumbprints;
    }
}
