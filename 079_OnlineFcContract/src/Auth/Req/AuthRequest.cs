/*
 * Adds a resource name to the login and password fields inherited from the base request.
 */
using ApiContract.Common.Model;
using OnlineFc.Contract.Auth.Req.Base;

namespace OnlineFc.Contract.Auth.Req
{
	public class AuthRequest: AuthRequestBase
	{
		public string ResourceName { get; set; }
	}
}
