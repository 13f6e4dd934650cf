/*
 * Asynchronously supplies a collection of XML signers rather than bare certificates.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using IxdeTro.Interface.Data;

namespace ZalneTro.Abstractions.Handlers.Requests
{
	public interface ISoapSignCertificateRequest
	{
		Task<IEnumerable<XmlSigner>> GetCertificates();
	}
}
