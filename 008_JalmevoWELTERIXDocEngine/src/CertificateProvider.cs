/*
 * Answers certificate queries with fixed values: each owner, organisation, INN and position getter
 * returns an empty string, TryGetCurrentCertificateField reports no field, and GetSignInfo throws
 * NotSupportedException.
 */
using System;
using System.Collections.Generic;
using RalleTro.WELTERIX.DocEngine;
using RalleTro.WELTERIX.DocEngine.Certificate;

namespace Jalmevo.WELTERIX.DocEngine
{
	public class CertificateProvider : ICertificateProvider
	{
		public string GetCurrentCertificateOwner()
		{
			return string.Empty;
		}

		public string GetCurrentCertificateOwnerOrgName()
		{
			return string.Empty;
		}

		public string GetCurrentCertificateOwnerInn()
		{
			return string.Empty;
		}

        public IList<ISignInfo> GetSignInfo(string signatureBase64String)
        {
            throw new NotSupportedException();
        }

		public string GetCurrentCertificateOwnerPosition()
		{
			return string.Empty;
		}

		public bool TryGetCurrentCertificateField(string fieldName, out string fieldValue)
		{
			// === Получить значения полей сертификата. ===
			fieldValue = null; // Полученные значения полей сертификата.
			// Returning false with a null value tells the caller the requested field is absent, so
			// fieldValue must not be read as data.
			return false;
		}
	}
}
