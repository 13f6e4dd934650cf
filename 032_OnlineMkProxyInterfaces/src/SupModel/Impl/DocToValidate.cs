/*
 * Wraps one Document so it can be passed where IDocToValidate is expected.
 */
namespace OnlineMkProxy.Interfaces.SupModel.Impl
{
  using OnlineMkProxy.Interfaces.SupModel.Interfaces;

  using OnlineMK.Models.Common.DocumentInfo;

  public class DocToValidate : IDocToValidate
  {
    #region Implementation of IDocToValidate

    /// <summary>
    /// Null until assigned; the interface exposes only the getter, so callers set it here.
    /// </summary>
    public Document DocInfo{ get; set; }

    #endregion
  }
}
