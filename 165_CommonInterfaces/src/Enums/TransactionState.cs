namespace Common.Interfaces.Enums
{
    /// <summary>
    /// Состояние транзакции в описании пакета очереди.
    /// Travels as its number (no string converter), so the member order is part of the format.
    /// 101 gives every transaction of a flow ERROR until it is recorded and reads that as NotStaff (not done yet);
    /// 095 marks a refused transaction Failed, which 101 reads as Error.
    /// </summary>
    public enum TransactionState
    {
        NonState,
        WAITING,
        Succes,
        Failed,
        Error = Failed,
        NotStaff = 6,
        ERROR = NotStaff
    }
}
