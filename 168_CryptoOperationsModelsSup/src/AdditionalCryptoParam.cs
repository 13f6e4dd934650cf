namespace CryptoOperations.Models.Sup
{
    /// <summary>
    /// Дополнительные параметры для действий с подписью
    /// </summary>
    public class AdditionalCryptoParam : Interface.Sup.IAdditCryptoParam
    {
        /// <summary>
        /// Необходимость проверки сертификата на корректность цепочки
        /// </summary>
        public bool? CheckChain { get; set; }
        /// <summary>
        /// Необходимость проверки сертификата подписанта по CRL-листу
        /// </summary>
        public bool? CheckCrl { get; set; }
        /// <summary>
        /// Наименование хранилища справочника сертификатов (если '' или null, то переходить в CurrentUser)
        /// </summary>
        public string NameOfStorage { get; set; }
        /// <summary>
        /// Необходимость проверки сертификата на соответсвие временному периоду действия
        /// </summary>
        public bool? CheckTimeValidity { get; set; }
        /// <summary>
        /// Необходимость проверки сертификата руководителя на наличие секретной части
        /// </summary>
        public bool? CheckHasPrivateKey { get; set; }
        /// <summary>
        /// Необходимость проверки сертификата подписанта на признак самоподписанного
        /// </summary>
        public bool? CheckSelfSign { get; set; }
    }
}
