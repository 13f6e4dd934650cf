using System.Threading.Tasks;
using EdoHandler.Regulations.Interfaces.Factories.Enums;

namespace EdoHandler.Regulations.Interfaces.Handlers.LocationFinder
{
    /// <summary>
    /// Tells where the doc flow of an incoming container is stored.
    /// </summary>
    public interface ILocationFinder
    {
        Task<StoreType> GetDocFlowLocation(string docFlowId);
    }
}
