/*
 * Pairs an access token with a refresh token in one request object.
 */
namespace OnlineFc.Contract.Auth.Req
{
	public class RefreshTokenRequest
	{
		public string AcessToken { get; set; }
		public string RefreshToken { get; set; }
	}
}
