using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.MessageHandler.Interface.Models
{
    /// <summary>
    /// What an outgoing container is made for: box, transaction, doc flow and where it is saved.
    /// </summary>
    public interface IBaseCreateInfo
    {
        TransactionType TransactionType { get; }

        string BoxName { get; }

        string SavePath { get; }

        string DocFlowId { get; }
    }
}
