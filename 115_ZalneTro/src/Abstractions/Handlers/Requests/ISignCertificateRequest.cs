/*
 * Asynchronously supplies the single certificate used for signing.
 */
using System.Threading.Tasks;
using IxdeTro.Interface.Data.InternalAbstract;

namespace ZalneTro.Abstractions.Handlers.Requests
{
	public interface ISignCertificateRequest
	{
		Task<X509Certificate2Tx> GetCertificate();
	}
}
