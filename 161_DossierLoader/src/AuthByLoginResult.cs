/*
 * Holds the token from the login response; WebService counts an empty token as not logged in and
 * clears it on a 401.
 */
namespace DossierLoader
{
    class AuthByLoginResult
    {
        public string AuthToken { get; set; }

        public bool Empty()
        {
            return string.IsNullOrEmpty(AuthToken);
        }

        public void Clean()
        {
            AuthToken = string.Empty;
        }
    }
}
