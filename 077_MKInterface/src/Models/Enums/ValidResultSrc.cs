/*
 * Lists the outcome kinds a result's ValidResultDesc can hold; Result's failure factories use
 * Error and NoInternet.
 */
namespace MK.Interface.Models.Enums
{
    /// <summary>
    /// Source information for checking
    /// </summary>
    public enum ValidResultSrc
    {
        Error,
        NoInternet,
        ServiceUnavailable,
        StreamProviderError,
        VersionCollectError,
        OriginalDataWithTechnicalError,
        UserCancelRequest,
        Cache,
        OriginalData,
        BadAuthInfo,
        AccessDenied
    }
}
