namespace OnlineMkProxy.Interfaces.SupModel.Interfaces
{
  using System;

  using OnlineMK.Models.Common.Enum;

  /// <summary>
  /// Result of ExecuteFcOperation: the base outcome plus the service's result text and an
  /// identifier for each validation.
  /// </summary>
  public interface IValidResult : IResultBase
  {
    /// <summary>
    /// Gets the online mk result.
    /// </summary>
    /// <value>
    /// The online mk result.
    /// </value>
    string OnlineMkResult { get; }

    /// <summary>
    /// Gets the identifier of single validation.
    /// </summary>
    /// <value>
    /// The validation identifier.
    /// </value>
    Guid ValidationId { get; }
  }
}
