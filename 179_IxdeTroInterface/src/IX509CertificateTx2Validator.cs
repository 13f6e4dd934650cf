using IxdeTro.Interface.Data.InternalAbstract;

namespace IxdeTro.Interface
{
    /// <summary>
    /// Проверка сертификата; при отказе error объясняет причину.
    /// </summary>
    public interface IX509CertificateTx2Validator
    {
        bool TryValidate(X509Certificate2Tx certificate, out string error);
    }
}
