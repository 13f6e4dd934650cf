/*
 * Kinds of compressed document content; declaration order gives the numbers, from Undefined = 0 to
 * Ace = 9.
 */
namespace Common.Interfaces.Enums
{
    /// <summary>
    /// Вид сжатого содержимого документа.
    /// </summary>
    public enum ZipContentType
    {
        Undefined,
        Irrelevant,
        Content,
        PureMessage,
        CryptoMessage,
        Zip,
        ZipNoNested,
        ZipWithoutSignInside,
        Archive,
        Ace
    }
}
