/*
 * Two-step import contract: ImportFilePackage uploads a named stream and returns a Guid, and
 * ImportDraft takes an uploaded package Guid and returns a list of draft content entries.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using ExternalService.Interface.BaseTypes.Enums;
using ExternalService.Interface.BaseTypes.Exceptions;
using ExternalService.Interface.OsIntegration.Models;

namespace ExternalService.Interface.OsIntegration
{
    public interface IOsImport
    {
        Task<Guid> ImportFilePackage( string authToken, Stream uploadContent, string fileName);

        Task<List<IImportToDraftContentInfo>> ImportDraft( string authToken, Guid uploadedPackageId, bool keepOriginalFileName);
    }
}
