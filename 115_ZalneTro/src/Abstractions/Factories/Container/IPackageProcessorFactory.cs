/*
 * Creates package processors: a plain one only from package information, and content-bearing ones
 * from either a department or package information.
 */
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container;
using ZalneTro.Abstractions.Container.PackageDescription;

namespace ZalneTro.Abstractions.Factories.Container
{
	public interface IPackageProcessorFactory
	{
		IPackageProcessor Create(IPackageInfo packageInfo);

		IPackageProcessorWithContent CreateWithContent(DepartmentType department);
		IPackageProcessorWithContent CreateWithContent(IPackageInfo packageInfo);
	}
}
