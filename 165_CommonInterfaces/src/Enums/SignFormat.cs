/*
 * Document signature formats; declaration order gives the numbers, from None = 0 to DetachSoap =
 * 9.
 */
namespace Common.Interfaces.Enums
{
    /// <summary>
    /// Формат подписи документа.
    /// </summary>
    public enum SignFormat
    {
        None,
        Unknown,
        NonSign,
        Cades,
        CadesAndRawSign,
        PKCS7,
        Embedded,
        EncryptOuterInner,
        Soap,
        DetachSoap
    }
}
