/*
 * Read-only draft import result: package chain id, document id and redirect URL.
 */
using System;

namespace ExternalService.Interface.OsIntegration.Models
{
    public interface IImportToDraftContentInfo
    {
        Guid PackageChainId { get; }
        Guid DocumentId { get; }
        string RedirectUrl { get;  }
    }
}
