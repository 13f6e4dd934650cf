/*
 * Extends the shared response base with the three token fields the result interface requires, plus
 * the login that succeeded.
 */
using ApiContract.Common.Model;
using OnlineFc.Contract.Auth.Res.Base;

namespace OnlineFc.Contract.Auth.Res
{
	public class AuthByManyResult: ResponseBase, IAuthResultBase
	{
		public string AuthSuccessLogin { get; set; }
		public string AuthToken { get; set; }
		public string TokenExpireTime { get; set; }
		public string RefreshToken { get; set; }
	}
}
