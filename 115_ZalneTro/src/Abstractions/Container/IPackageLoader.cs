using System.IO;
using System.Threading.Tasks;
using ZalneTro.Abstractions.Container.PackageDescription;

namespace ZalneTro.Abstractions.Container
{
    /// <summary>
    ///     Чтение только описания пакета из контейнера
    /// </summary>
    public interface IPackageLoader
    {
        Task<IPackage> LoadPackageAsync(string containerName, Stream containerStream);
    }
}
