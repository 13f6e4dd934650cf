/*
 * Returns a signing strategy chosen by signature type through a chooser, and also takes a
 * certificate request of any class type.
 */
using ZalneTro.Abstractions.Enums;
using ZalneTro.Abstractions.Strategy.Sign;
using ZalneTro.Helpers.Abstractions.Choosers;

namespace ZalneTro.Abstractions.Factories.Strategy
{
	public interface ISignFactory
	{
		ISign Create<TCertificateRequest>(Chooser<SignType, ISign> chooser, TCertificateRequest certificateRequest)
			where TCertificateRequest : class;
	}
}
