namespace EdoHandler.MessageHandler.Interface.Models
{
    /// <summary>
    /// Doc flow and transaction under which an incoming container was stored.
    /// </summary>
    public interface IInputMessageHandlerResult
    {
        string DocFlowId { get; }

        long TransactionId { get; }

        int TransactionCode { get; }

        int DocFlowCode { get; }

        int DepartmentType { get; }
    }
}
