namespace IxdeTro.InternalInterfaces.Crl
{
    using Interface.Crl.Entities;

    /// <summary>
    /// Парсер CRL
    /// </summary>
    internal interface ICrlParser
    {
        /// <summary>
        /// Сконвертировать данные CRL в объект CRL
        /// </summary>
        /// <param name="rawData">Бинарные данные CRL</param>
        X509Crl2 Parse(byte[] rawData);
    }
}
