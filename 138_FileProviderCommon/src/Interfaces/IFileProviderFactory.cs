/*
 * Extends IFileProvider with registering an internal provider under a priority, a name and a
 * save-failure flag.
 */
using FileProvider.Interfaces;
using FileProvider.Interfaces.Enum;

namespace FileProvider.Common.Interfaces
{
    public interface IFileProviderFactory : IFileProvider
    {
        void AddNewInstanse(PriorityType weight, string name, IFileProviderInternal providerInternal, bool isNededSave = false);
    }
}
