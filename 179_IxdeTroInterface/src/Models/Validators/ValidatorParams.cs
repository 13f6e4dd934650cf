namespace IxdeTro.Interface.Models.Validators
{
    /// <summary>
    /// Какие проверки выполняет валидатор сертификата.
    /// </summary>
    public class CommonValidatorParams
    {
        /// <summary>
        /// У сертификата есть ссылка на закрытый ключ.
        /// </summary>
        public bool ValidatePrivateKey { get; set; }

        /// <summary>
        /// Цепочка сертификатов строится.
        /// </summary>
        public bool CheckChain { get; set; }

        /// <summary>
        /// Сертификат не отозван.
        /// </summary>
        public bool CheckCrl { get; set; }

        /// <summary>
        /// Текущее время внутри срока действия.
        /// </summary>
        public bool CheckTimeValidity { get; set; }

        /// <summary>
        /// Ключ сертификата разрешено использовать для подписи.
        /// </summary>
        public bool CheckSelfSign { get; set; }

        /// <summary>
        /// Ключ сертификата - ключ ГОСТ.
        /// </summary>
        public bool OnlyGost { get; set; }
    }

    /// <summary>
    /// Проверки сертификата, выбираемого для перевыпуска.
    /// </summary>
    public class ReenroleValidatorParams : CommonValidatorParams
    {
    }
}
