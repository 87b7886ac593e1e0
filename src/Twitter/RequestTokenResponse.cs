/*
 * Holds the token and token secret of a Twitter request token.
 */
namespace Twitter
{
	public class RequestTokenResponse
	{
		public string Token { get; set; }
		public string TokenSecret { get; set; }
	}
}
