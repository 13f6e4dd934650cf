/*
 * Builds containers either for a department or from existing package information, through two
 * Create overloads.
 */
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container;
using ZalneTro.Abstractions.Container.PackageDescription;

namespace ZalneTro.Abstractions.Factories.Container
{
	public interface IContainerFactory
	{
		IContainer Create(DepartmentType department);
		IContainer Create(IPackageInfo packageInfo);
	}
}
