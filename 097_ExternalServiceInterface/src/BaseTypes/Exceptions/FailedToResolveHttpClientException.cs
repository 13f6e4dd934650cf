/*
 * Integration exception for when no HTTP client could be set up for an address, keeping that
 * address as a Uri. Its constructors differ in whether message and reason come from the caller or
 * are fixed Russian texts.
 */
using System;
using Common.Interfaces.Exceptions;

namespace ExternalService.Interface.BaseTypes.Exceptions
{
    public class FailedToResolveHttpClientException : OsIntegrationException
    {
        /// <summary>
        /// Get-only and set by every constructor, so it is fixed once the exception exists.
        /// </summary>
        public Uri FailedToResolveUri { get; }

        /// <summary>
        /// Uses the one-argument base constructor, so Reason ends up equal to message.
        /// </summary>
        public FailedToResolveHttpClientException(string message, Uri failedToResolveUri)
            : base(message)
        {
            FailedToResolveUri = failedToResolveUri;
        }

        public FailedToResolveHttpClientException(string message, Exception innerException, Uri failedToResolveUri)
            : base(message, innerException, $"Не удалось резолвнуть адрес [{failedToResolveUri}]")
        {
            FailedToResolveUri = failedToResolveUri;
        }

        /// <summary>
        /// Both message and Reason are fixed texts, and Reason embeds the address in square
        /// brackets.
        /// </summary>
        public FailedToResolveHttpClientException(Exception innerException, Uri failedToResolveUri)
            : base("При проверке адреса не удалось установить соединение!", innerException, $"Не удалось резолвнуть адрес [{failedToResolveUri}]!")
        {
            FailedToResolveUri = failedToResolveUri;
        }
    }
}
