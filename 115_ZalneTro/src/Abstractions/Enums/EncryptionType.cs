namespace ZalneTro.Abstractions.Enums
{
    /// <summary>
    ///     Вид шифрования документа
    /// </summary>
    public enum EncryptionType
    {
        None,
        Pkcs7,
        Pkcs7V2,
        Soap,
        Soap20,
        Xml,
        /// <summary>
        ///     Стратегия задается типом в Chooser.ChooseType
        /// </summary>
        Other,
        /// <summary>
        ///     ФСС: зашифрованная PKCS#7 копия в архиве, ГОСТ 2012-256
        /// </summary>
        BDO_A_PKCS7_GOST2012_256,
        /// <summary>
        ///     ФСС: зашифрованная PKCS#7 копия в архиве, RSA 2048
        /// </summary>
        BDO_A_PKCS7_RSA2048,

        NoneEncrypt = None,
        NoEncryption = None,
        Pkcs7Der = Pkcs7,
        Fss6Layer = BDO_A_PKCS7_GOST2012_256,
        Fss4Layer = BDO_A_PKCS7_RSA2048,
        Pkcs7AttachedHash = BDO_A_PKCS7_GOST2012_256,
        Pkcs7Crosscrypto = BDO_A_PKCS7_RSA2048
    }
}
