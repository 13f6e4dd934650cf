/*
 * Builds an IPackage from a container archive stream. The "packageDescription.xml" entry is copied
 * into a temp stream and read through a single XmlReader. The container loader first reads the
 * description info from that reader. The processor factory then picks a processor for that info,
 * and the processor goes on reading the same reader into a new package from the package factory.
 * Errors are logged and rethrown.
 */
using Microsoft.Extensions.Logging;
using System.IO;
using System.Threading.Tasks;
using System.Xml;
using ZalneTro.Abstractions.Archive.Factory;
using ZalneTro.Abstractions.Container;
using ZalneTro.Abstractions.Container.PackageDescription;
using ZalneTro.Abstractions.Factories.Container;
using ZalneTro.Abstractions.Temp;

namespace ZalneTro.PackageDescription
{
    /// <summary>
    /// Парсит пакет, создавая объект основного пакета в памяти программы.
    /// </summary>
    internal class PackageLoader : IPackageLoader
    {
        private readonly ILogger<PackageLoader> _logger;
        private readonly ITempManager _tempManager;
        private readonly IArchiveFactory _archiveFactory;
        private readonly IContainerLoader _containerLoader;
        private readonly IPackageProcessorFactory _packageProcessorFactory;
        private readonly IPackageFactory _packageFactory;

        public PackageLoader(ILogger<PackageLoader> logger, ITempManager tempManager, IArchiveFactory archiveFactory, IContainerLoader containerLoader, IPackageProcessorFactory packageProcessorFactory, IPackageFactory packageFactory)
        {
            _logger = logger;
            _tempManager = tempManager;
            _archiveFactory = archiveFactory;
            _containerLoader = containerLoader;
            _packageProcessorFactory = packageProcessorFactory;
            _packageFactory = packageFactory;
        }
        public async Task<IPackage> LoadPackageAsync(string containerName, Stream containerStream)
        {
            try
            {
                // The archive, the temp stream and the reader are all disposed when the method
                // returns, so the package must not depend on them afterwards.
                await using var arh = await _archiveFactory.Create(containerStream, true);
                await using var packageDescStream = _tempManager.CreateStream();
                await arh.GetStream("packageDescription.xml", packageDescStream);
                using var xmlReader = XmlReader.Create(packageDescStream, new XmlReaderSettings { Async = true });
                // The same reader is shared by these two steps. GetXmlPackageInfo must leave it
                // where the chosen processor expects to continue, so swapping or splitting these
                // steps changes what Load sees.
                var info = _containerLoader.GetXmlPackageInfo(xmlReader);
                var packageProcessor = _packageProcessorFactory.Create(info);
                var package = _packageFactory.Create();
                packageProcessor.Load(xmlReader, package);
                return package;
            }
            catch (System.Exception e)
            {
                _logger.LogError(e, "При разборе контейнера произошла ошибка!");
                throw;
            }
        }
    }
}
