/*
 * Names the two routes raced: the system default proxy, or a direct connection.
 */
namespace OnlineMkProxy.Api.Sup.Dto
{
    internal enum ClientType
    {
        WithStandardProxy,
        WithOutProxy
    }
}
