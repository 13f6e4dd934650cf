/*
 * Declares the token, text expiry time and refresh token fields that both result classes
 * implement.
 */
namespace OnlineFc.Contract.Auth.Res.Base
{
	public interface IAuthResultBase
	{
		public string AuthToken { get; set; }
		public string TokenExpireTime { get; set; }
		public string RefreshToken { get; set; }
	}
}
