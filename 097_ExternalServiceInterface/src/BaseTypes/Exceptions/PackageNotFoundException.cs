/*
 * Raised when no document matches an identifier; all three constructors pass the same fixed
 * Russian text as Reason, so only the message varies.
 */
using System;
using Common.Interfaces.Exceptions;

namespace ExternalService.Interface.BaseTypes.Exceptions
{
    public class PackageNotFoundException : OsIntegrationException
    {
        /// <summary>
        /// The message embeds the package chain id in brackets, so it differs per package while
        /// Reason stays generic.
        /// </summary>
        public PackageNotFoundException(Guid packageChainId) : base($"По идентификатору [{packageChainId}] не найдено документа!", "По идентификатору не найдено документа!")
        {
        }

        public PackageNotFoundException(string message) : base(message, "По идентификатору не найдено документа!")
        {
        }

        public PackageNotFoundException(string message, Exception innerException)
            : base(message, innerException, "По идентификатору не найдено документа!")
        {
        }
    }

}
