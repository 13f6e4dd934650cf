/*
 * Carries several login and password pairs together with one resource name, as a single request.
 */
using OnlineFc.Contract.Auth.Req.Base;
using System.Collections.Generic;

namespace OnlineFc.Contract.Auth.Req
{
	public class AuthByOneOfManyLogin
	{
		public List<AuthRequestBase> AuthInfo { get; set; }
		public string ResourceName { get; set; }
	}
}
