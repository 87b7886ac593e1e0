// Stand-in for the Twitter sign-in helper (Twitter.API) the game's Twitter code was written
// against: it builds the OAuth 1.0a requests (request token, authorize page, access token, signed
// Authorization header for a tweet) from the values given. The real host cannot be reached here,
// so the requests end with an error; TWITTER_SERVICE (when set) replaces its address, e.g. with a
// local server.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace Twitter
{
	public static class API
	{
		/// <summary>
		/// Address every request and page is built on; ends with a slash.
		/// </summary>
		public static string BaseUrl = Environment.GetEnvironmentVariable("TWITTER_SERVICE") ?? "https://api.twitter.com/";

		/// <summary>
		/// Tweet address; {0} is the URL-encoded status text.
		/// </summary>
		public static string PostTweetUrl
		{
			get { return BaseUrl + "1.1/statuses/update.json?status={0}"; }
		}

		public static WWW WWWRequestToken(string consumerKey, string consumerSecret, string callbackUrl)
		{
			var url = BaseUrl + "oauth/request_token";
			var oauth = OAuthParameters(consumerKey);
			oauth["oauth_callback"] = callbackUrl;
			return Post(url, Header("POST", url, consumerSecret, null, oauth, null));
		}

		public static void OpenAuthorizationPage(string requestToken)
		{
			Application.OpenURL(BaseUrl + "oauth/authorize?oauth_token=" + UrlEncode(requestToken));
		}

		public static WWW WWWAccessToken(string consumerKey, string consumerSecret, string requestToken, string pin)
		{
			var url = BaseUrl + "oauth/access_token";
			var oauth = OAuthParameters(consumerKey);
			oauth["oauth_token"] = requestToken;
			oauth["oauth_verifier"] = pin;
			return Post(url, Header("POST", url, consumerSecret, null, oauth, null));
		}

		/// <summary>
		/// RFC 3986 percent-encoding: letters, digits and - . _ ~ stay, every other UTF-8 byte
		/// becomes %XX (upper-case hex).
		/// </summary>
		public static string UrlEncode(string value)
		{
			if (string.IsNullOrEmpty(value))
				return string.Empty;
			var result = new StringBuilder();
			foreach (var b in Encoding.UTF8.GetBytes(value))
			{
				var c = (char) b;
				if ((c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || (c >= '0' && c <= '9')
				    || c == '-' || c == '.' || c == '_' || c == '~')
					result.Append(c);
				else
					result.Append('%').Append(b.ToString("X2"));
			}
			return result.ToString();
		}

		/// <summary>
		/// The OAuth 1.0a Authorization header (HMAC-SHA1) for a request signed with the user's
		/// access token. The request parameters and those in apiURL's query are signed.
		/// </summary>
		public static string GetHeaderWithAccessToken(string httpRequestType, string apiURL, string consumerKey,
		                                              string consumerSecret, AccessTokenResponse response,
		                                              SortedDictionary<string, string> parameters)
		{
			var oauth = OAuthParameters(consumerKey);
			oauth["oauth_token"] = response.Token;
			return Header(httpRequestType, apiURL, consumerSecret, response.TokenSecret, oauth, parameters);
		}

		private static Dictionary<string, string> OAuthParameters(string consumerKey)
		{
			return new Dictionary<string, string>
			       {
			       	{ "oauth_consumer_key", consumerKey },
			       	{ "oauth_nonce", Guid.NewGuid().ToString("N") },
			       	{ "oauth_signature_method", "HMAC-SHA1" },
			       	{ "oauth_timestamp", DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString() },
			       	{ "oauth_version", "1.0" }
			       };
		}

		private static string Header(string method, string url, string consumerSecret, string tokenSecret,
		                             Dictionary<string, string> oauth, IDictionary<string, string> parameters)
		{
			// Every parameter is signed: the oauth ones, the request's own and the query's (a query
			// value the request parameters already carry is not counted twice).
			var signed = new List<KeyValuePair<string, string>>(oauth);
			if (parameters != null)
				signed.AddRange(parameters);
			var uri = new Uri(url);
			foreach (var part in uri.Query.TrimStart('?').Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
			{
				var pair = part.Split(new[] { '=' }, 2);
				var key = Uri.UnescapeDataString(pair[0]);
				if (parameters == null || !parameters.ContainsKey(key))
					signed.Add(new KeyValuePair<string, string>(key, pair.Length > 1 ? Uri.UnescapeDataString(pair[1]) : string.Empty));
			}

			var encoded = signed.ConvertAll(p => new KeyValuePair<string, string>(UrlEncode(p.Key), UrlEncode(p.Value)));
			encoded.Sort((a, b) =>
				{
					var byKey = string.CompareOrdinal(a.Key, b.Key);
					return byKey != 0 ? byKey : string.CompareOrdinal(a.Value, b.Value);
				});
			var parameterString = string.Join("&", encoded.ConvertAll(p => p.Key + "=" + p.Value));
			var baseString = method.ToUpperInvariant() + "&" + UrlEncode(uri.GetLeftPart(UriPartial.Path)) + "&"
			                 + UrlEncode(parameterString);
			var signingKey = UrlEncode(consumerSecret) + "&" + UrlEncode(tokenSecret);
			string signature;
			using (var hmac = new HMACSHA1(Encoding.ASCII.GetBytes(signingKey)))
				signature = Convert.ToBase64String(hmac.ComputeHash(Encoding.ASCII.GetBytes(baseString)));

			var header = new List<KeyValuePair<string, string>>(oauth);
			header.Add(new KeyValuePair<string, string>("oauth_signature", signature));
			header.Sort((a, b) => string.CompareOrdinal(a.Key, b.Key));
			return "OAuth " + string.Join(", ", header.ConvertAll(p => UrlEncode(p.Key) + "=\"" + UrlEncode(p.Value) + "\""));
		}

		private static WWW Post(string url, string authorization)
		{
			var headers = new Hashtable();
			headers["Authorization"] = authorization;
			// A body of one byte makes the WWW a POST, as the game's own tweet request does.
			return new WWW(url, new byte[] { 0 }, headers);
		}
	}
}
