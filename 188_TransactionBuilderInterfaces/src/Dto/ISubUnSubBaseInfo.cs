namespace TransactionBuilder.Interfaces.Dto
{
    /// <summary>
    /// РНС страхователя и Id тела SOAP-конверта формы подписки.
    /// </summary>
    public interface ISubUnSubBaseInfo
    {
        string Rns { get; }

        string IdBody { get; }
    }
}
