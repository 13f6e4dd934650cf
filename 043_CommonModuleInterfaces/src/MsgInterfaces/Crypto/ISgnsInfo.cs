/*
 * Contract describing one checked signature: certificate and signature validity, signer data,
 * error text and public key in Base64.
 */
namespace CommonModule.Interfaces.MsgInterfaces.Crypto
{
    public interface ISgnsInfo
    {
        bool CertValid { get; }
        bool SgnValid { get; }
        string SgnCn { get; }
        string SgnDt { get; }
        string SgnCertThumb { get; }

        string ErrMsg { get; set; }
        string PublicKeyBodyInBase64 { get; }

        bool SignOk { get; }
    }
}
