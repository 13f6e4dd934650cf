namespace Common.Interfaces.Enums
{
    /// <summary>
    /// Состояние транзакции в описании пакета очереди.
    /// Travels as its number (no string converter), so the member order is part of the format.
    /// </summary>
    public enum TransactionState
    {
        NonState,
        WAITING,
        Succes,
        Failed,
        Error,
        ERROR,
        NotStaff
    }
}
