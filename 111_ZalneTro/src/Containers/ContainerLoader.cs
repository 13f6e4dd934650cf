/*
 * Builds containers from an archive stream: packageDescription.xml is copied into a temporary
 * stream, and the first element with a версияФормата attribute selects the department whose
 * FormatVersions contain that version. The container factory then creates a matching container,
 * which loads itself from the same reader and archive. LoadContainer follows this with unpack and
 * decrypt without certificates, while LoadUnpackedContainer only unpacks and throws on encrypted
 * content.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Xml;
using Microsoft.Extensions.Logging;
using ZalneTro.Abstractions.Archive.Factory;
using ZalneTro.Abstractions.Container;
using ZalneTro.Abstractions.Container.PackageDescription;
using ZalneTro.Abstractions.Enums;
using ZalneTro.Abstractions.Factories.Container;
using ZalneTro.Abstractions.Temp;
using ZalneTro.PackageDescription.Xml.Base;
using ZalneTro.Abstractions.Abstract;
using IxdeTro.Interface.Data.InternalAbstract;

namespace ZalneTro.Containers
{
    internal class ContainerLoader : IContainerLoader
    {
        private readonly ILogger<ContainerLoader> _logger;
        private readonly ITempManager _tempManager;
        private readonly IArchiveFactory _archiveFactory;
        private readonly IContainerFactory _containerFactory;

        public ContainerLoader(ILogger<ContainerLoader> logger,
            ITempManager tempManager,
            IArchiveFactory archiveFactory,
            IContainerFactory containerFactory)
        {
            _logger = logger;
            _tempManager = tempManager;
            _archiveFactory = archiveFactory;
            _containerFactory = containerFactory;
        }

        public async Task<IContainer> LoadContainerOriginal(string containerName, System.IO.Stream inputStream)
        {
            try
            {
                // The archive manager, temp stream and reader are all disposed when this method
                // returns, after LoadAsync has run against them.
                await using var archiveManager = await _archiveFactory.Create(inputStream, true);

                await using var packageDescStream = _tempManager.CreateStream();

                await archiveManager.GetStream("packageDescription.xml", packageDescStream);

                using var packageReader = XmlReader.Create(packageDescStream, new XmlReaderSettings
                {
                    Async = true,
                });

                // Version detection moves the reader forward to the attribute it found, so
                // LoadAsync continues from that position rather than from the start of the
                // document.
                IPackageInfo packageInfo = GetXmlPackageInfo(packageReader);
                
                var container = _containerFactory.Create(packageInfo);

                await container.LoadAsync(containerName, archiveManager, packageReader);

                return container;
            }
            catch (Exception e)
            {
                _logger.LogError(e, "При разборе контейнера произошла ошибка!");
                throw;
            }
        }

        public async Task<IContainer> LoadContainer(string containerName, System.IO.Stream inputStream, LoadContainerDirection direction)
        {
            var container = await LoadContainerOriginal(containerName, inputStream);

            // Null certificates are passed for every direction; for Out the container only
            // unpacks.
            await container.UnpackAndDecrypt(null, direction);

            return container;
        }

        public IPackageInfo GetXmlPackageInfo(XmlReader packageReader)
        {
            var packageVersion = GetXmlPackageVersionInfo(packageReader);

            // The first department in enumeration order whose FormatVersions contain the version
            // wins, so order decides if several match.
            var department = BaseEnum<DepartmentType, int>.GetAllItems().FirstOrDefault(x => x.FormatVersions.Contains(packageVersion.FormatVersion));

            if (department != null)
            {
                return new PackageInfo(department, packageVersion);
            }

            throw new Exception($"Не удалось определить тип департамента по версии формата {packageVersion}!");
        }

        private IPackageFormatVersionInfo GetXmlPackageVersionInfo(XmlReader packageReader)
        {
            // Scans elements in document order and returns on the first one with the attribute,
            // recording that element's name with the value.
            while (packageReader.Read())
            {
                if (packageReader.NodeType == XmlNodeType.Element)
                {
                    string nodeName = packageReader.Name;

                    if (packageReader.MoveToAttribute("версияФормата"))
                    {
                        return new PackageFormatVersionInfo(nodeName, packageReader.Value);
                    }
                }
            }

            throw new Exception("Не удалось найти параметр версияФормата в Package для определния департамента!");
        }

        public async Task<IContainer> LoadUnpackedContainer(string containerName, System.IO.Stream inputStream, LoadContainerDirection direction)
        {
            var container = await LoadContainerOriginal(containerName, inputStream);

            await container.Unpack(direction);

            return container;
        }
    }
}
