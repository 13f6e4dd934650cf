/*
 * Returns a signature-check strategy, leaving the choice by signature type to the supplied
 * chooser.
 */
using ZalneTro.Abstractions.Enums;
using ZalneTro.Abstractions.Strategy.CheckSign;
using ZalneTro.Helpers.Abstractions.Choosers;

namespace ZalneTro.Abstractions.Factories.Strategy
{
	public interface ICheckSignFactory
	{
		ICheckSign Create(Chooser<SignType, ICheckSign> chooser);
	}
}
