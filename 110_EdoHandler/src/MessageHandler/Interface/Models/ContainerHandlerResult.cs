namespace EdoHandler.MessageHandler.Interface.Models
{
    /// <summary>
    /// Department and transaction codes of a stored incoming container.
    /// </summary>
    public class ContainerHandlerResult
    {
        public int DepartmentCode { get; set; }

        public int TransactionCode { get; set; }
    }
}
