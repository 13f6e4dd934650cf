namespace IxdeTro.Interface.Data
{
    /// <summary>
    /// Зашифрованный сессионный ключ и вектор инициализации, нужные для расшифрования.
    /// </summary>
    public class RawEncryptorParams
    {
        public byte[] SessionKey { get; set; }

        public byte[] InitializeVector { get; set; }
    }
}
