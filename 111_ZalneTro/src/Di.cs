/*
 * Registers the package-processing services in a Microsoft dependency-injection collection through
 * one public extension method, AddContainerProcessors. That method chains private extension
 * methods for helpers, container factories, cryptography and required-document strategies, and
 * returns the same collection so callers can keep chaining. The registrations made in this file
 * are scoped, so each scope gets its own instances of the factories and managers.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using ZalneTro.Abstractions.Container;
using ZalneTro.Abstractions.Container.PackageDescription;
using ZalneTro.Abstractions.Factories.Container;
using ZalneTro.Abstractions.Factories.Strategy;
using ZalneTro.Abstractions.Managers;
using ZalneTro.ContainerGenerators;
using ZalneTro.ContainerGenerators.FssContainerGenerator;
using ZalneTro.ContainerGenerators.Internal;
using ZalneTro.Containers;
using ZalneTro.Cryptography.Factories;
using ZalneTro.Factories;
using ZalneTro.Factories.Middlewares;
using ZalneTro.Helpers;
using ZalneTro.Managers;
using ZalneTro.Managers.Fss;
using ZalneTro.PackageDescription;
using ZalneTro.Strategy.Factories;

namespace ZalneTro
{
    public static class Di
    {
        /// <summary>
        /// The order of the chained calls does not change resolution, since the container builds
        /// instances only when asked. It matters only if two steps register the same service type
        /// with AddScoped, because the later entry is the one a single resolve returns.
        /// </summary>
        public static IServiceCollection AddContainerProcessors(
            this IServiceCollection serviceCollection)
        {
            return serviceCollection
                .AddHelpers()
                .AddContainerFactories()
                .AddCrypto()
                .AddStrategy()
                ;
        }

        private static IServiceCollection AddContainerFactories(
            this IServiceCollection serviceCollection)
        {
            // TryAddEnumerable adds a descriptor only when the same service and implementation
            // pair is not already present, so repeated calls leave one copy. Different
            // implementations of one interface still accumulate and are all returned when the
            // interface is resolved as IEnumerable.
            serviceCollection.TryAddEnumerable(
                ServiceDescriptor.Scoped<IPackageProcessorFactoryMiddleware,
                    RpnPackageProcessorFactoryMiddleware>());

            // Five generator implementations are collected under
            // IAnswerContainerGeneratorTransaction. A consumer asking for
            // IEnumerable<IAnswerContainerGeneratorTransaction> receives them in this registration
            // order.
            serviceCollection.TryAddEnumerable(
                ServiceDescriptor.Scoped<IAnswerContainerGeneratorTransaction,
                    CyrovelReportProtocolAnswerContainerGenerator>());
            serviceCollection.TryAddEnumerable(
                ServiceDescriptor.Scoped<IAnswerContainerGeneratorTransaction,
                    CyrovelLetterAgencyFsgsLetterAnswerContainerGenerator>());
            serviceCollection.TryAddEnumerable(
                ServiceDescriptor.Scoped<IAnswerContainerGeneratorTransaction,
                    FssProcessingNoticeAnswerContainerGenerator>());
            serviceCollection.TryAddEnumerable(
                ServiceDescriptor.Scoped<IAnswerContainerGeneratorTransaction,
                    FssDownloadResultAnswerContainerGenerator>());
            serviceCollection.TryAddEnumerable(
                ServiceDescriptor.Scoped<IAnswerContainerGeneratorTransaction,
                    FssDownloadNoticeAnswerContainerGenerator>());
            // Registered by its own class, not as an IAnswerContainerGeneratorTransaction, so it
            // is absent from the enumerable above and can only be requested as
            // DefaultAnswerContainerGenerator.
            serviceCollection.AddScoped<DefaultAnswerContainerGenerator>();
            
            // Plain AddScoped does not check for earlier entries, so calling
            // AddContainerProcessors twice adds duplicates, and a single resolve then gets the
            // last one.
            return serviceCollection
                .AddScoped<IPackageFactory, PackageFactory>()
                .AddScoped<IDocumentFactory, DocumentFactory>()
                .AddScoped<IDigitalSignatureFactory, DigitalSignatureFactory>()
                .AddScoped<IPackageProcessorFactory, PackageProcessorFactory>()
                .AddScoped<IContainerFactory, ContainerFactory>()
                .AddScoped<IAnswerContainerFactory, AnswerContainerFactory>()
                .AddScoped<IContainerLoader, ContainerLoader>()
                .AddScoped<IDocumentContentManager, DocumentContentManager>()
                .AddScoped<IAnswerContainerGeneratorFactory, AnswerContainerGeneratorFactory>()
                .AddScoped<IFssPkcs7Decryptor, FssPkcs7Decryptor>()
                .AddScoped<IPackageLoader, PackageLoader>();
        }

        private static IServiceCollection AddCrypto(
            this IServiceCollection serviceCollection)
        {
            return serviceCollection
                .AddScoped<ICheckSignFactory, CheckSignFactory>()
                .AddScoped<IDecryptFactory, DecryptFactory>()
                .AddScoped<IEncryptFactory, EncryptFactory>()
                .AddScoped<ISignFactory, SignFactory>()

                .AddScoped<ICheckSignManager, CheckSignManager>()
                .AddScoped<IDecryptManager, DecryptManager>()
                ;
        }

        private static IServiceCollection AddStrategy(
            this IServiceCollection serviceCollection)
        {
            return serviceCollection
                .AddScoped<ICheckRequiredDocsManager, CheckRequiredDocsManager>()
                .AddScoped<ICheckRequiredDocsFactory, CheckRequiredDocsFactory>()
                ;
        }
    }
}
