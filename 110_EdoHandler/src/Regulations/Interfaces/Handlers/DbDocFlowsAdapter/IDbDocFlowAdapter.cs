/*
 * Content is saved from a prepared data object, while progress and visible state are updated from
 * a container with its format check result and main document type; visibility and read status are
 * changed by doc flow type, id and box alone.
 */
using System.Threading.Tasks;
using Common.Interfaces.Enums;
using EdoHandler.Regulations.Interfaces.Handlers.MkResult;
using EdoHandler.Regulations.Models.DbDocFlowsAdapter;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container;

namespace EdoHandler.Regulations.Interfaces.Handlers.DbDocFlowsAdapter
{
    /// <summary>
    /// Writes the doc flows of one department to the main database.
    /// </summary>
    public interface IDbDocFlowAdapter
    {
        Task SaveContentToDb(DbDocFlowsAdapterData data);

        /// <summary>
        /// The state is nullable, so a caller may pass no state at all.
        /// </summary>
        Task UpdateProgressAsync(IContainer container, IMkResultAdapter resultAdapter, DocumentType mainDocumentType, DocFlowState? docFlowState, string boxName);

        Task UpdateVisibleStateDescriptionAsync(IContainer container, IMkResultAdapter resultAdapter, DocumentType mainDocumentType, string boxName);

        Task MakeVisible(DocFlowType docFlowType, string docFlowId, string boxName);

        Task ChangeReadStatus(DocFlowType docFlowType, string docFlowId, bool isRead, string boxName);
    }
}
