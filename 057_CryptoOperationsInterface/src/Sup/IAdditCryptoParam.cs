namespace CryptoOperations.Interface.Sup
{
    /// <summary>
    /// Every check flag is bool?, so null is a third state, distinct from false. NameOfStorage
    /// takes a store name, such as "MY" for all installed certificates or "ROOT" for root
    /// certificates.
    /// </summary>
    public interface IAdditCryptoParam
    {
        /// <summary>
        /// Проверять сертификаты на построение цепочек
        /// </summary>
        bool? CheckChain { get; set; }

        /// <summary>
        /// При проверке цепочек учитывать список отозванных сертификатов
        /// </summary>
        bool? CheckCrl { get; set; }

        /// <summary>
        /// Способ получения сертификатов  ("MY" - все установленные сертификаты, 
        /// ROOT - корневые сертификаты)
        /// </summary>
        string NameOfStorage { get; set; }

        /// <summary>
        /// Текущий момент времени входит в срок действия сертификата
        /// </summary>
        bool? CheckTimeValidity { get; set; }

        /// <summary>
        /// Наличие закрытого ключа для сертификата
        /// </summary>
        bool? CheckHasPrivateKey { get; set; }

        /// <summary>
        /// Проверка на самоподпись сертификата
        /// </summary>
        bool? CheckSelfSign { get; set; }
    }
}
