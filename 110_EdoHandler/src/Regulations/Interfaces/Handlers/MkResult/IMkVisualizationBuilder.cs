using System.Threading.Tasks;
using EdoHandler.Regulations.Models.Common;
using MK.Interface.Models.Impl.VisualizationParams;

namespace EdoHandler.Regulations.Interfaces.Handlers.MkResult
{
    /// <summary>
    /// Builds the visualization of a stored document.
    /// </summary>
    public interface IMkVisualizationBuilder
    {
        Task<VisualizationResult> BuildAsync(VisualizationResultBuildParams visualizationBuildParams);
    }
}
