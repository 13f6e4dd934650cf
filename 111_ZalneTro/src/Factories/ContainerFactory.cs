/*
 * Creates containers. It gets a package processor with content for either a department or a
 * package description, constructs a Container whose other constructor dependencies come from the
 * service provider, and calls Initialize to bind the processor before returning the container.
 */
using System;
using Microsoft.Extensions.DependencyInjection;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container;
using ZalneTro.Abstractions.Container.PackageDescription;
using ZalneTro.Abstractions.Factories.Container;
using ZalneTro.Containers;

namespace ZalneTro.Factories
{
    internal class ContainerFactory : IContainerFactory
    {
        private readonly IServiceProvider _provider;
        private readonly IPackageProcessorFactory _packageProcessorFactory;

        public ContainerFactory(IServiceProvider provider, IPackageProcessorFactory packageProcessorFactory)
        {
            _provider = provider;
            _packageProcessorFactory = packageProcessorFactory;
        }

        public IContainer Create(DepartmentType department)
        {
            var packageProcessor = _packageProcessorFactory.CreateWithContent(department);
            return CreateInstance(packageProcessor);
        }

        public IContainer Create(IPackageInfo packageInfo)
        {
            var packageProcessor = _packageProcessorFactory.CreateWithContent(packageInfo);
            return CreateInstance(packageProcessor);
        }

        private IContainer CreateInstance(IPackageProcessorWithContent packageProcessor)
        {
            // ActivatorUtilities resolves constructor arguments from _provider, so Container's
            // dependencies must be registered there. Initialize is called here so callers never
            // receive an unbound container.
            var container = (IContainer)ActivatorUtilities.CreateInstance(_provider, typeof(Container));

            container.Initialize(packageProcessor);

            return container;
        }
    }
}
