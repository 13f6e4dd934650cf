namespace Common.Interfaces.Enums
{
    /// <summary>
    /// Формат шифрования документа.
    /// </summary>
    public enum EncryptFormat
    {
        None,
        NoEncrypt
    }
}
