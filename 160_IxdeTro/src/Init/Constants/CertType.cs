namespace IxdeTro.Init.Constants
{
    /// <summary>
    /// Алгоритм ключа сертификата.
    /// </summary>
    internal enum CertType
    {
        Gost2001_Gost89,
        Gost2012_256,
        Gost2012_512
    }
}
