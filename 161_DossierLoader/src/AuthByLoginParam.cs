/*
 * Holds one login and password pair; OrgInfoService serializes each one to JSON as the body of a
 * login request.
 */
using DossierInterfaces;


namespace DossierLoader
{
    public class AuthByLoginParam : IAuthByLoginParam
    {
        public AuthByLoginParam(string login, string password)
        {
            Login = login;
            Password = password;
        }

        public string Login { get; set; }
        public string Password { get; set; }

        /// <summary>
        /// True when either the login or the password is null or an empty string.
        /// </summary>
        public bool Empty => string.IsNullOrEmpty(Login) || string.IsNullOrEmpty(Password);
    }
}
