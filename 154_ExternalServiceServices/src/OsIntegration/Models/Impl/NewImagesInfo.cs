/*
 * Describes one image for import: a file name and a content stream that the object disposes.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using ExternalService.Interface.OsIntegration.Models;

namespace ExternalService.Services.OsIntegration.Models.Impl
{
  public class NewImagesInfo : INewImagesInfo, IAsyncDisposable
  {
    public string FileName { get; set; }

    public Stream ContentStream { get; set; }

    /// <summary>
    /// Disposes only the stream; ContentStream must be set before this is called, or disposal
    /// throws.
    /// </summary>
    public ValueTask DisposeAsync() => ContentStream.DisposeAsync();
  }
}
