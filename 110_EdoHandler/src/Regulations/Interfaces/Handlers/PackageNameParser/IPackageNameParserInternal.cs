using EdoHandler.Regulations.Models.Common;

namespace EdoHandler.Regulations.Interfaces.Handlers.PackageNameParser
{
    /// <summary>
    /// Reads the parts of a container file name of one department.
    /// </summary>
    public interface IPackageNameParserInternal
    {
        PackageNameInfo ParseName(string[] containerSplitItems, string originalName);
    }
}
