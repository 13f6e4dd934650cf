/*
 * Read-only document attributes: a comment and a nullable last-update time.
 */
using System;

namespace ExternalService.Interface.OsIntegration.Models
{
    public interface IDocAttribute
    {
        string Comment { get; }
        DateTime? LastUpdate { get; }
    }
}
