/*
 * Three certificate lookup kinds: Thumb, Issuer and Subject.
 */
namespace IxdeTro.Helper.Static
{
    internal enum CertFindTypeByString
    {
        Thumb,
        Issuer,
        Subject
    }
}
