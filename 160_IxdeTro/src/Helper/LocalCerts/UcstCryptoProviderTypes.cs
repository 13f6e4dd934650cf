namespace IxdeTro.Helper.LocalCerts
{
    /// <summary>
    /// Собственный криптопровайдер ядра: ключ находится по сертификату, а не по имени контейнера.
    /// </summary>
    internal enum UcstCryptoProviderTypes
    {
        TxCryptoCSP = 100
    }
}
