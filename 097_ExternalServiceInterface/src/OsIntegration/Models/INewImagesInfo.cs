/*
 * File name and content stream, released asynchronously through IAsyncDisposable.
 */
using System;
using System.IO;

namespace ExternalService.Interface.OsIntegration.Models
{
    public interface INewImagesInfo : IAsyncDisposable
    {
        string FileName { get; }
        Stream ContentStream { get; }
    }
}
