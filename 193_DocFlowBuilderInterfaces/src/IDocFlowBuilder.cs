using CommonModule.Interfaces.MsgInterfaces;

namespace DocFlowBuilder.Interfaces
{
    /// <summary>
    /// Writes or updates the document-flow history record of a transaction.
    /// </summary>
    public interface IDocFlowBuilder
    {
        void MakeDocFlowHistory(ITransInfo transInfo);
    }
}
