using System.Collections.Generic;
using System.Threading.Tasks;
using System.Xml;
using ZalneTro.Abstractions.Archive;
using ZalneTro.Abstractions.Container.PackageDescription;

namespace ZalneTro.Abstractions.Container
{
    /// <summary>
    ///     Чтение и запись описания пакета вместе с содержимым документов в архиве
    /// </summary>
    public interface IPackageProcessorWithContent : IPackageProcessor
    {
        Task Load(XmlReader packageDescReader, IPackage package, IList<IDocumentWithContent> documents, IArchiveManager archiveManager);

        Task Save(IPackage package, IList<IDocumentWithContent> documents, IArchiveManager archiveManager);
    }
}
