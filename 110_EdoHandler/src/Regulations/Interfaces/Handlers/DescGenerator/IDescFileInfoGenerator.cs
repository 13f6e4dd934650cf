using System.Threading.Tasks;
using EdoHandler.Regulations.Models.DescGenerator;
using ZalneTro.Abstractions.Container.PackageDescription;

namespace EdoHandler.Regulations.Interfaces.Handlers.DescGenerator
{
    /// <summary>
    /// Builds the description document of an outgoing transaction.
    /// </summary>
    public interface IDescFileInfoGenerator
    {
        Task<IDocumentWithContent> GenerateDescFileInfo(CommonDescFileInfo descFileInfo);
    }
}
