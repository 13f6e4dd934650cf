namespace CryptoOperations.Interface.Enum
{
    /// <summary>
    /// Перечисление для типов наборов алгоритмов
    /// </summary>
    public enum CertType
    {
        /// <summary>
        /// не определен
        /// </summary>
        None = -1,

        /// <summary>
        /// GR 34.11/34.10-2001
        /// </summary>
        ProvGost2001Dh = 75, //PROV_GOST_2001_DH

        /// <summary>
        /// GR 34.11-2012 (256 бит)/34.10-2012 (256 бит)
        /// </summary>
        ProvGost2012256 = 80, //PROV_GOST_2012_256

        /// <summary>
        /// GR 34.11-2012 (512 бит)/34.10-2012 (512 бит)
        /// </summary>
        ProvGost2012512 = 81 //PROV_GOST_2012_512
    }
}
