/*
 * Returns an encryption strategy chosen by encryption type through a chooser, and also takes a
 * certificate request of any class type.
 */
using ZalneTro.Abstractions.Enums;
using ZalneTro.Abstractions.Strategy.Encrypt;
using ZalneTro.Helpers.Abstractions.Choosers;

namespace ZalneTro.Abstractions.Factories.Strategy
{
	public interface IEncryptFactory
	{
		IEncrypt Create<TCertificateRequest>(Chooser<EncryptionType, IEncrypt> chooser, TCertificateRequest certificateRequest)
			where TCertificateRequest : class;
	}
}
