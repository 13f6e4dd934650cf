/*
 * Describes a transport container: its package description, department, source and documents with
 * their content. The methods cover attaching a package processor, loading from an archive with the
 * description read through an XmlReader, and unpacking. They also cover decrypting, optionally
 * with given certificates for a load direction, and saving the whole container to a stream.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Xml;
using IxdeTro.Interface.Data.InternalAbstract;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Archive;
using ZalneTro.Abstractions.Container.PackageDescription;
using ZalneTro.Abstractions.Enums;

namespace ZalneTro.Abstractions.Container
{
    /// <summary>
    ///     Транспортный контейнер: описание пакета и документы
    /// </summary>
    public interface IContainer
    {
        IList<IDocumentWithContent> Documents { get; }

        DepartmentType Department { get; }

        ContainerSource ContainerSource { get; }

        string ContainerName { get; }

        IPackage Package { get; }

        void Initialize(IPackageProcessorWithContent packageProcessor);

        Task SaveAsAsync(Stream outStream);

        Task LoadAsync(string containerName, IArchiveManager archiveManager, XmlReader packageDescReader);

        Task Unpack(LoadContainerDirection direction);

        Task UnpackAndDecrypt(IList<X509Certificate2Tx> decryptCerts, LoadContainerDirection direction);

        Task UnpackAndDecrypt();
    }
}
