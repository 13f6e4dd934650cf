/*
 * Signals a certificate that was not found, reusing CryptoException's message and numeric Code.
 */
namespace CryptoOperations.Interface.Exceptions
{
    /// <summary>
    /// Сертификат не найден
    /// </summary>
    public class CertNotFoundException : CryptoException
    {
        public CertNotFoundException(string msg, int code) : base(msg, code)
        {
        }
    }
}
