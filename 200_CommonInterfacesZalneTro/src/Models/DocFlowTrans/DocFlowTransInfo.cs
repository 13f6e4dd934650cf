namespace Common.Interfaces.Models.DocFlowTrans
{
    /// <summary>
    /// Общая информация о документах транзакции, хранится в базе как JSON.
    /// </summary>
    public class DocFlowTransInfo
    {
        public string Version { get; set; }

        public TransactionInfo TransactionInfo { get; set; }
    }
}
