/*
 * Integration exception for a failed document import, recording the import type as text next to
 * the base Reason.
 */
using System;
using Common.Interfaces.Exceptions;

namespace ExternalService.Interface.BaseTypes.Exceptions
{
    public class ImportDocumentException : OsIntegrationException
    {

        /// <summary>
        /// A plain string rather than the OsImportType enum, so any wording can be stored and it is
        /// settable.
        /// </summary>
        public string ImportType { get; set; }

        public ImportDocumentException(string message, string importType, string reason)
            : base(message, reason)
        {
            ImportType = importType;
            Reason = reason;
        }

        public ImportDocumentException(string message, Exception innerException, string importType, string reason)
            : base(message, innerException, reason)
        {
            ImportType = importType;
            Reason = reason;
        }
    }
}
