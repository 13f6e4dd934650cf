namespace OnlineMkProxy.Interfaces.SupModel.Interfaces
{
  using global::OnlineMK.Models.Common.DocumentInfo;

  /// <summary>
  /// Generic interface for document wrapper for a parameters stack
  /// </summary>
  public interface IDocToValidate
  {
    /// <summary>
    /// Gets the document information for validate.
    /// </summary>
    /// <value>
    /// The document information.
    /// </value>
    Document DocInfo { get; }
  }
}
