namespace ExternalService.Services.Base
{
  /// <summary>
  /// Указывает какой клиент был использован для проверки.
  /// </summary>
  internal enum ClientType
  {
    /// <summary>
    /// Plain HttpClient, so the default system proxy applies.
    /// </summary>
    WithStandardProxy = 0,
    WithOutProxy = 1
  }
}
