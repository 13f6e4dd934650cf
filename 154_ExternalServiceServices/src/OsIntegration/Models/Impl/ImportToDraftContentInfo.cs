/*
 * Implements IImportToDraftContentInfo: package chain id, document id and redirect URL of a draft
 * import.
 */
using System;
using ExternalService.Interface.OsIntegration.Models;

namespace ExternalService.Services.OsIntegration.Models.Impl
{
  internal class ImportToDraftContentInfo : IImportToDraftContentInfo
  {
    public Guid PackageChainId { get; set; }
    public Guid DocumentId { get; set; }
    public string RedirectUrl { get; set; }
  }
}
