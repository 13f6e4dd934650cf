/*
 * Holds a login and password pair that both single and list-based request classes reuse.
 */
namespace OnlineFc.Contract.Auth.Req.Base
{
	public class AuthRequestBase
	{
		public string Login { get; set; }
		public string Password { get; set; }
	}
}
