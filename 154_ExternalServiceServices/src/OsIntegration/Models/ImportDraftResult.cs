using System;

namespace ExternalService.Services.OsIntegration.Models
{
  /// <summary>
  /// Holds the same three values as ImportToDraftContentInfo, with public setters.
  /// </summary>
  public class ImportDraftResult
  {
    /// <summary>
    /// Идентиикатор пакета в цепочке документов
    /// </summary>
    public Guid PackageChainId { get; set; }
    /// <summary>
    /// Идентификатор документа
    /// </summary>
    public Guid DocumentId { get; set; }

    public string RedirectUrl { get; set; }
  }
}
