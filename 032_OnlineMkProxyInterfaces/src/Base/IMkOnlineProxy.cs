namespace OnlineMkProxy.Interfaces.Base
{
  using global::OnlineMK.Models.Common.DocumentInfo.CheckerSettings;
  using System;
  using System.Collections.Generic;
  using System.Threading.Tasks;

  using OnlineMK.Models.Common.DocumentInfo;
  using OnlineMK.Models.Common.Enum;

  using OnlineMkProxy.CommonInterfaces;
  using OnlineMkProxy.Interfaces.SupModel.Interfaces;

  /// <summary>
  /// Provides methods to make inspection.
  /// </summary>
  public interface IMkOnlineProxy
  {
    /// <summary>
    /// Gets a value indicating whether [is proxy init].
    /// </summary>
    /// <value>
    /// <c>true</c> if [is proxy init]; otherwise, <c>false</c>.
    /// </value>
    bool IsProxyInit { get; }

    /// <summary>
    /// Initializes the mk proxy.
    /// </summary>
    Task InitMkProxy();

    /// <summary>
    /// Updates authentication information.
    /// </summary>
    /// <param name="authParams">The authentication parameters.</param>
    /// <returns>Result of call (result OperationResult class).</returns>
    Task<IResultBase> UpdateAuthInfo(List<IAuthParams> authParams);

    /// <summary>
    /// Tests the document.
    /// </summary>
    /// <param name="operationType">Type of the operation.</param>
    /// <param name="docToValidateInfo">The document to validate information.</param>
    /// <param name="bathCheckersSettings">The bath checkers settings.</param>
    /// <returns>Result of call (result ValidationResult class).</returns>
    Task<IValidResult> ExecuteFcOperation(
      FcOperationType operationType,
      IEnumerable<Document> docToValidateInfo, CheckersSettings bathCheckersSettings = null);

    /// <summary>
    /// Checks the mk online available.
    /// </summary>
    /// <returns>true if microservice is available or false.</returns>
    Task<bool> CheckMkOnlineAvailable();
  }
}
