namespace IxdeTro.Interface.Enums
{
    /// <summary>
    /// Категория криптопровайдера и тип носителя ключа.
    /// </summary>
    public enum CspType
    {
        Default = 0,
        Gost2001 = 1,
        Gost2012_256 = 2,
        Gost2012_512 = 3,
        __PROV_GOST_94_DH = 4,
        __PROV_DH_SF = 5,
        __PROV_GOST_2001_DH = 6,
        __PROV_GOST_2012_256 = 7,
        Token = 8,
        Disk = 9,
        Ds = 10,
        Registry = 11,
        Directory = 12,
        SmartCard = 13
    }

    /// <summary>
    /// Алгоритм хэширования; значения - идентификаторы алгоритмов криптопровайдера.
    /// </summary>
    public enum HashAlgorithm
    {
        GOST3411 = 0x801E,
        GOST3411_2012_256 = 0x8021,
        GOST3411_2012_512 = 0x8022
    }

    /// <summary>
    /// По какому полю искать сертификат: отпечаток или серийный номер. Остальные имена - синонимы.
    /// </summary>
    public enum CertParams
    {
        Thumbprint = 0,
        ThumbPrintCert = Thumbprint,
        THUMBPRINT = Thumbprint,
        FindByThumbprint = Thumbprint,
        Serial = 1,
        EBYSERIAL = Serial,
        FindBySerialNumber = Serial
    }
}
