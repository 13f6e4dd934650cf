/*
 * Holds a settable login and password pair, implementing IAuthParams for authorization.
 */
namespace OnlineMkProxy.CommonInterfaces.Impl
{
    public class AuthParams : IAuthParams
    {
        public string Login { get; set; }

        public string Password { get; set; }
    }
}
