/*
 * Creates a new, empty package description each time Create is called.
 */
using ZalneTro.Abstractions.Container.PackageDescription;
using ZalneTro.Abstractions.Factories.Container;
using ZalneTro.PackageDescription;

namespace ZalneTro.Factories
{
    internal class PackageFactory : IPackageFactory
    {
        public IPackage Create()
        {
            return new Package();
        }
    }
}
