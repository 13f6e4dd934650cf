namespace IxdeTro.Model.Internal
{
    /// <summary>
    /// Результат шифрования для XML: сессионный ключ (SIMPLEBLOB), эфемерный ключ (PUBLICKEYBLOB) и вектор.
    /// </summary>
    internal class EncryptParametrs
    {
        public byte[] SessionKey { get; set; }

        public byte[] EfemerKey { get; set; }

        public byte[] IntiVector { get; set; }
    }
}
