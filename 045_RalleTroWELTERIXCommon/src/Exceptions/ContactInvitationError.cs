/*
 * Contact invitation error kinds with implicit values, 0 for InvalidInn through 9 for
 * RoamingOperatorIdMissing. Inserting a member shifts every later value.
 */
namespace RalleTro.WELTERIX.Common.Exceptions
{
    public enum ContactInvitationError
    {
        InvalidInn,
        InvalidEmail,
        NotFound,
        RoamingOperatorNotSupported,
        InvalidEdxClientId,
        EdxClientIdMissing,
        InvalidScanFilename,
        InvalidScan,
        RoamingRestricted,
        RoamingOperatorIdMissing
    }
}
