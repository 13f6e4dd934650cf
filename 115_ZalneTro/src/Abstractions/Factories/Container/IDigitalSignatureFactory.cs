/*
 * Creates signature descriptions, with or without attached content, through two parameterless
 * methods.
 */
using ZalneTro.Abstractions.Container.PackageDescription;

namespace ZalneTro.Abstractions.Factories.Container
{
	public interface IDigitalSignatureFactory
	{
		IDigitalSignatureWithContent CreateWithContent();
		IDigitalSignature Create();
	}
}
