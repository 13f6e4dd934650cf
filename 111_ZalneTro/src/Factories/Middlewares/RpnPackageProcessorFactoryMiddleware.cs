/*
 * Factory middleware that recognises one package format and builds an OldFormatPackageProcessor
 * for it; in every other case it declines by returning null.
 */
using System;
using System.Linq;
using Microsoft.Extensions.DependencyInjection;
using ZalneTro.Abstractions.Container;
using ZalneTro.Abstractions.Container.PackageDescription;
using ZalneTro.Abstractions.Factories.Container;
using ZalneTro.PackageProcessors.Rpn;

namespace ZalneTro.Factories.Middlewares
{
    internal class RpnPackageProcessorFactoryMiddleware : IPackageProcessorFactoryMiddleware
    {
        private readonly IServiceProvider _serviceProvider;

        public RpnPackageProcessorFactoryMiddleware(IServiceProvider serviceProvider)
        {
            _serviceProvider = serviceProvider;
        }

        public TProcessor TryCreate<TProcessor>(params object[] parameters) where TProcessor : class, IPackageProcessor
        {
            if (parameters.Length == 0)
            {
                return null;
            }

            // SingleOrDefault throws if two or more IPackageInfo arguments are passed. With none
            // it yields null, which the next check turns into a null return.
            var packageInfo = parameters.OfType<IPackageInfo>().SingleOrDefault();

            if (packageInfo?.PackageFormatVersion?.ElementName == null)
            {
                return null;
            }

            // string.Equals here is ordinal and case-sensitive, so only the exact element name
            // matches.
            if (!packageInfo.PackageFormatVersion.ElementName.Equals("ТрансИнф"))
            {
                return null;
            }

            if (!packageInfo.Department.FormatVersions.Contains("РПН:1.0"))
            {
                return null;
            }

            // The processor type is fixed here. If OldFormatPackageProcessor cannot be cast to
            // TProcessor, the cast throws InvalidCastException.
            return (TProcessor)ActivatorUtilities.CreateInstance(_serviceProvider, typeof(OldFormatPackageProcessor));
        }
    }
}
