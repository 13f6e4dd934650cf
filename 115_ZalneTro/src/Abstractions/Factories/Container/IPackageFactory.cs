/*
 * Creates a new package description through a single parameterless method.
 */
using ZalneTro.Abstractions.Container.PackageDescription;

namespace ZalneTro.Abstractions.Factories.Container
{
	public interface IPackageFactory
	{
		IPackage Create();
	}
}
