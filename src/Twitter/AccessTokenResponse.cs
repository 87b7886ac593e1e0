/*
 * Holds the access-token result of a Twitter login. The login counts as successful only when all
 * four values are non-empty.
 */
namespace Twitter
{
	public class AccessTokenResponse
	{
		public string Token { get; set; }
		public string TokenSecret { get; set; }
		public string UserId { get; set; }
		public string ScreenName { get; set; }
		public bool IsSuccesfullLogin { get { return !string.IsNullOrEmpty(Token) && !string.IsNullOrEmpty(ScreenName) && !string.IsNullOrEmpty(UserId) && !string.IsNullOrEmpty(TokenSecret); } }
	}
}
