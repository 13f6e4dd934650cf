namespace CryptoOperations.Interface.Sup
{
    /// <summary>
    /// Параметры, необходимые для подписи Soap
    /// </summary>
    public interface ISignSoapSupInfo
    {
        /// <summary>
        /// Идентификатор сопверта (xml) для которой выполняется подпись.
        /// </summary>
        string IdBody { get; }

        /// <summary>
        ///  это фамилия участника обмена, указывается в реквизите Actor. Данный параметр является необязательным параметром и его можно передать пустой строкой.
        /// </summary>
        string Actor { get; }

        /// <summary>
        /// Критерии для поиска сертификата (для подписи)
        /// </summary>
        ICertFindParam CertInf { get; }
    }
}
