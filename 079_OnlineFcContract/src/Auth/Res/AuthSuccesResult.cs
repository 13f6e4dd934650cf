/*
 * Extends the shared response base with only the three token fields the result interface requires.
 */
using ApiContract.Common.Model;
using OnlineFc.Contract.Auth.Res.Base;

namespace OnlineFc.Contract.Auth.Res
{
	public class AuthSuccesResult: ResponseBase, IAuthResultBase
	{
		
		public string AuthToken { get; set; }
		public string TokenExpireTime { get; set; }
		public string RefreshToken { get; set; }
	}
}
