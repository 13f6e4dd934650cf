/*
 * A direction for a box of the supported department is built either from the main document's
 * dictionary or from a package, and can then be checked by ValidateDirection.
 */
using System.Threading.Tasks;
using EdoHandler.Regulations.Models.DirectionsInfo;
using OnlineMK.Models.Out.Dict;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container.PackageDescription;

namespace EdoHandler.Regulations.Interfaces.Handlers.UserRequests
{
    /// <summary>
    /// Builds the exchange direction of a box with a department.
    /// </summary>
    public interface IDirectionInfoGenerator
    {
        DepartmentType SupportDepartmentType { get; }

        Task<DirectionInfo> GenerateDirectionAsync(string boxName, Dictionary mainDocDictionary);

        Task<DirectionInfo> GenerateDirectionAsync(string boxName, IPackage container);

        void ValidateDirection(DirectionInfo directionInfo);
    }
}
