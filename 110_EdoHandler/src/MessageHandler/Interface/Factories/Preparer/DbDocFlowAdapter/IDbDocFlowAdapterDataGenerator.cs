using System.Threading.Tasks;
using EdoHandler.MessageHandler.Interface.Models;
using EdoHandler.Regulations.Models.DbDocFlowsAdapter;
using OnlineMK.Models.Out.Dict;

namespace EdoHandler.MessageHandler.Interface.Factories.Preparer.DbDocFlowAdapter
{
    /// <summary>
    /// Builds the doc flow data that is stored for a container.
    /// </summary>
    public interface IDbDocFlowAdapterDataGenerator
    {
        Task<DbDocFlowsAdapterData> Generate(IContainerParams containerParams, Dictionary mainDocDict);

        DbDocFlowsAdapterData GenerateErrorMessageData(IErrorMessageDataParams errorMessageDataParams);
    }
}
