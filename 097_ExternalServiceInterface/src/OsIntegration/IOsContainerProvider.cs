/*
 * Contract that wraps a file stream into a container description and unpacks a package stream into
 * a list of exported files.
 */
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Common.Interfaces;
using ExternalService.Interface.BaseTypes.Enums;
using ExternalService.Interface.BaseTypes.Exceptions;
using ExternalService.Interface.OsIntegration.Models;

namespace ExternalService.Interface.OsIntegration
{
    public interface IOsContainerProvider
    {
        /// <summary>
        /// The result is IAsyncDisposable, so the caller should dispose it asynchronously after
        /// using its stream.
        /// </summary>
        Task<INewImagesInfo> GenerateContainer(Stream fileContentStream, string nameOfFile);

        Task<List<OsExportedFile>> ExportFileFromContainer( Stream packageContent);
    }
}
