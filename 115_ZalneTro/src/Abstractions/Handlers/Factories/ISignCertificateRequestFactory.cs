/*
 * Builds a signing certificate request for a department from loosely typed request data.
 */
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Handlers.Requests;

namespace ZalneTro.Abstractions.Handlers.Factories
{
	public interface ISignCertificateRequestFactory
	{
		ISignCertificateRequest Create(DepartmentType department, object certificateRequestData);
	}
}
