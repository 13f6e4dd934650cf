/*
 * Returns a decryption strategy, with the choice by encryption type made through the supplied
 * chooser.
 */
using ZalneTro.Abstractions.Enums;
using ZalneTro.Abstractions.Strategy.Decrypt;
using ZalneTro.Helpers.Abstractions.Choosers;

namespace ZalneTro.Abstractions.Factories.Strategy
{
	public interface IDecryptFactory
	{
		IDecrypt Create(Chooser<EncryptionType, IDecrypt> chooser);
	}
}
