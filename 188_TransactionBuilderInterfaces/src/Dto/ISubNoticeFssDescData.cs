namespace TransactionBuilder.Interfaces.Dto
{
    /// <summary>
    /// Данные файла описания пакета подписки ФСС.
    /// </summary>
    public interface ISubNoticeFssDescData
    {
        string Rns { get; }

        string DocTypeName { get; }

        string TransName { get; }
    }
}
