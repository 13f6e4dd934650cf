/*
 * Describes one validation request to MK-Online: its id, operation type, credentials, the
 * documents to check and the checker settings.
 */
using System;
using System.Collections.Generic;
using CommonModule.Interfaces.MK.Support;
using OnlineMK.Models.Common.DocumentInfo.CheckerSettings;
using OnlineMK.Models.Common.Enum;
using OnlineMkProxy.Interfaces.SupModel.Interfaces;

namespace CommonModule.Interfaces.MK
{
    /// <summary>
    /// Запрос на проверку документов в МК-Онлайн
    /// </summary>
    public interface IValidateRequest
    {
        Guid RequestId { get; }

        /// <summary>
        /// The only member with a setter, so the operation type can be changed after the request is
        /// built.
        /// </summary>
        FcOperationType OperationType { get; set; }

        IEnumerable<IAuthParams> AuthParams { get; }

        IEnumerable<IDocToValidate> DocsToValidates { get; }

        CheckersSettings CheckersSettings { get; }
    }
}
