/*
 * Contract that imports an image described by INewImagesInfo and returns a Guid, imports images by
 * such a Guid into a draft, and builds a redirect link for a login.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Common.Interfaces;
using ExternalService.Interface.BaseTypes.Enums;
using ExternalService.Interface.BaseTypes.Exceptions;
using ExternalService.Interface.OsIntegration.Models;

namespace ExternalService.Interface.OsIntegration
{
    public interface IOsImportProvider
    {
        Task<string> GenerateRedirectLink(string sessionToken, string redirectLink, string login);

        /// <summary>
        /// Returns one entry, whereas IOsImport.ImportDraft returns a list.
        /// </summary>
        Task<IImportToDraftContentInfo> ImportFileToDraft(
            string sessionToken,
            Guid idOfImportImages,
            bool keepOriginalFileName);

        Task<Guid> ImportImage(string sessionToken, INewImagesInfo contentDesc);
    }
}
