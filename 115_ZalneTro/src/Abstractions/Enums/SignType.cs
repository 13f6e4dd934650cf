namespace ZalneTro.Abstractions.Enums
{
    /// <summary>
    ///     Вид подписи документа
    /// </summary>
    public enum SignType
    {
        None,
        /// <summary>
        ///     Присоединенная подпись PKCS#7
        /// </summary>
        Attach,
        /// <summary>
        ///     Отсоединенная подпись PKCS#7
        /// </summary>
        Detach,
        /// <summary>
        ///     Подпись внутри XML
        /// </summary>
        Xml,
        /// <summary>
        ///     Подпись SOAP-конверта
        /// </summary>
        Soap,
        /// <summary>
        ///     Стратегия задается типом в Chooser.ChooseType
        /// </summary>
        Other,

        NoneSign = None,
        AttachedPkcs7 = Attach,
        DetachedPkcs7 = Detach,
        Web = Xml,
        WebWithSoap = Soap,
        PfrMchdSign = Soap
    }
}
