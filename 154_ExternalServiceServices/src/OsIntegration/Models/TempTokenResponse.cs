using System;

namespace ExternalService.Services.OsIntegration.Models
{
  /// <summary>
  /// Ответ с результатом запроса 
  /// </summary>
  public class TempTokenResponse
  {
    /// <summary>
    /// Код для авторизации.
    /// </summary>
    public string Code { get; set; }

    /// <summary>
    /// Дата истечения срока действия кода.
    /// </summary>
    public DateTime ExpireDate { get; set; }
  }
}
