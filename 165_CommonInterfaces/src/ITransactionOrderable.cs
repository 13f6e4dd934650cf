namespace Common.Interfaces
{
    /// <summary>
    /// Запись, которую можно упорядочить по коду транзакции.
    /// </summary>
    public interface ITransactionOrderable
    {
        int TransCode { get; }
    }
}
