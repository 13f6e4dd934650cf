/*
 * Turns a named container stream into a loaded container, either as is or processed for a load
 * direction, with a variant for input that is already unpacked. It also reads the department and
 * format version through a package description reader.
 */
using System.IO;
using System.Threading.Tasks;
using System.Xml;
using ZalneTro.Abstractions.Container.PackageDescription;
using ZalneTro.Abstractions.Enums;

namespace ZalneTro.Abstractions.Container
{
    /// <summary>
    ///     Загрузка контейнера из архива
    /// </summary>
    public interface IContainerLoader
    {
        Task<IContainer> LoadContainerOriginal(string containerName, Stream stream);

        Task<IContainer> LoadContainer(string containerName, Stream stream, LoadContainerDirection direction);

        Task<IContainer> LoadUnpackedContainer(string containerName, Stream stream, LoadContainerDirection direction);

        IPackageInfo GetXmlPackageInfo(XmlReader packageReader);
    }
}
