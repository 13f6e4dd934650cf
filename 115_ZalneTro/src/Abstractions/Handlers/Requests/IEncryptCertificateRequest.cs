/*
 * Asynchronously supplies a collection of certificates for encryption, so several can be returned
 * at once.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using IxdeTro.Interface.Data.InternalAbstract;

namespace ZalneTro.Abstractions.Handlers.Requests
{
	public interface IEncryptCertificateRequest
	{
		Task<IEnumerable<X509Certificate2Tx>> GetCertificates();
	}
}
