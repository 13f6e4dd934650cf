using System.Threading.Tasks;
using Common.Interfaces.Enums;
using EdoHandler.Services.Models;
using OnlineMK.Models.Out.Dict;
using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.Services.Interfaces
{
    /// <summary>
    /// Gives the state of a doc flow as the list shows it.
    /// </summary>
    public interface IVisibleStateCreator
    {
        Task<VisibleStateDescription> GetVisibleStateDescription(Dictionary dictionary, DocumentType documentType, TransactionType transactionType, int docFlowMainDocumentType, DocFlowState docFlowCurrentState);
    }

    /// <summary>
    /// Visible state creator of the doc flows of one department.
    /// </summary>
    public interface IVisibleStateCreator<TDocFlow> : IVisibleStateCreator
    {
    }
}
