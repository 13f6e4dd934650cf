namespace RalleTro.WELTERIX.Common
{
    /// <summary>
    /// What an ICertificateInfoParser reads from a certificate; no caller in the tree reads its details yet.
    /// </summary>
    public class CertificateDetails
    {
    }
}
