namespace OnlineMkProxy.Interfaces.SupModel.Interfaces
{
  using OnlineMkProxy.CommonInterfaces.BaseTypes.Enums;

  /// <summary>
  /// Base interface for provider results.
  /// </summary>
  /// <remarks>
  /// Represents basic provider results.
  /// </remarks>
  public interface IResultBase
  {
    /// <summary>
    /// Gets a value indicating whether this result is successful.
    /// </summary>
    /// <value>
    /// Boolean.
    /// </value>
    bool IsValidSuccess { get; }

    /// <summary>
    /// Gets a value indicating whether [call disabled].
    /// </summary>
    /// <value>
    /// <c>true</c> if [call disabled]; otherwise, <c>false</c>.
    /// </value>
    bool DisableAnotherCallForSession { get; }

    /// <summary>
    /// Gets description of source an validation result.
    /// </summary>
    ValidResultSrc ValidResultDesc { get; }

    /// <summary>
    /// Gets the error information.
    /// </summary>
    /// <value>
    /// Error value.
    /// </value>
    string ErrorText { get; }
  }
}
