/*
 * Builds an encryption certificate request for a department from loosely typed request data.
 */
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Handlers.Requests;

namespace ZalneTro.Abstractions.Handlers.Factories
{
	public interface IEncryptCertificateRequestFactories
	{
		IEncryptCertificateRequest Create(DepartmentType department, object certificateRequestData);
	}
}
