using EdoHandler.Regulations.Models.DirectionsInfo;
using OnlineMK.Models.Out.Dict;
using ZalneTro.Abstractions.Container;

namespace EdoHandler.MessageHandler.Interface.Factories.Preparer.DbDocFlowAdapter
{
    /// <summary>
    /// Builds the department part of the doc flow data of a container.
    /// </summary>
    public interface IDbDepDocFlowAdapterDataGenerator
    {
        object Generate(IContainer container, Dictionary mainDocDict, DirectionInfo directionInfo);
    }
}
