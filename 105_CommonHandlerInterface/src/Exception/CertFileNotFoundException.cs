/*
 * Exception for a certificate id with no match; every constructor keeps that id in CertId for
 * callers that catch it.
 */
using Common.Interfaces.Exceptions;
using System;

namespace CommonHandler.Interface.Exception
{
    public class CertFileNotFoundException : WebModuleSystemException
    {
        public CertFileNotFoundException(string message, string certId) : base (message)
        {
            CertId = certId;
        }

        /// <summary>
        /// Embeds the id in brackets in a fixed message, e.g. [abc].
        /// </summary>
        public CertFileNotFoundException(string certId) : base($"Сертификат с id [{certId}] не найден в БД!")
        {
            CertId = certId;
        }

        public CertFileNotFoundException(string message, System.Exception innerException, string certId) :
            base(message, innerException)
        {
            CertId = certId;
        }

        public string CertId { get; }
    }
}
