using EdoHandler.Regulations.Models.Common;

namespace EdoHandler.Regulations.Interfaces.Handlers.PackageNameParser
{
    /// <summary>
    /// Reads the department, doc flow and transaction from a container file name.
    /// </summary>
    public interface IPackageNameParser
    {
        PackageNameInfo ParseName(string inputContainerName);
    }
}
