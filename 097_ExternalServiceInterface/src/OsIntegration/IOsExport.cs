/*
 * Contract for reading from the external service with a session token: downloading a package as a
 * stream and loading a document's attributes.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using ExternalService.Interface.BaseTypes.Enums;
using ExternalService.Interface.BaseTypes.Exceptions;
using ExternalService.Interface.OsIntegration.Models;

namespace ExternalService.Interface.OsIntegration
{
    public interface IOsExport
    {
        Task<Stream> DownloadPackage(string sessionToken, Guid? packageChainId);

        Task<IDocAttribute> LoadDocAttribute(string sessionToken, Guid packageId, Guid documentId);
    }
}
