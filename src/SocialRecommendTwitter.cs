/*
 * Twitter back end using an OAuth PIN flow. GetTokenKey fetches a request token and opens the
 * authorization page. SetTokenKey trades that token and the user's PIN for an access token, and
 * Post sends a signed status update. The access token, token secret, user id and screen name are
 * kept in PlayerPrefs and reloaded by IsLoggedIn. Responses are form-encoded text read with
 * regular expressions, and URLs and signing come from the Twitter.API helpers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public class SocialRecommendTwitter : SocialRecommendBase
{
    public SocialRecommendTwitter(SocialRecommendManager.TwitterSetting twitterSetting)
    {
        // Only non-empty settings replace the defaults. The callback format is static, so a
        // configured format stays in place for later instances as well.
        if (!string.IsNullOrEmpty(twitterSetting.ConsumerKey))
            _consumerKey = twitterSetting.ConsumerKey;
        if (!string.IsNullOrEmpty(twitterSetting.ConsumerSecret))
            _consumerSecret = twitterSetting.ConsumerSecret;
        if (!string.IsNullOrEmpty(twitterSetting.CallbackUrlFormat))
            _callbackUrlFormat = twitterSetting.CallbackUrlFormat;

        SocialName = "Twitter";
        SocialNetwork = SocialNetwork.Twitter;

        // Fills the format with the name, this instance's GUID and the manager's application URL.
        // SocialRecommendManager.Instance must already be set.
        _callbackUrl = string.Format(_callbackUrlFormat,
                                     SocialName,
                                     Guid,
                                     SocialRecommendManager.Instance.ApplicationUrl);
    }

    private readonly string _consumerKey = "YOUR_TWITTER_CONSUMER_KEY";
    private readonly string _consumerSecret = "YOUR_TWITTER_CONSUMER_SECRET";
    private static string _callbackUrlFormat = "https://tokens.example/Token.aspx?referrer={0}&guid={1}&redirectUri={2}";
    private readonly string _callbackUrl;

	private Twitter.RequestTokenResponse _mRequestTokenResponse;
	private Twitter.AccessTokenResponse _mAccessTokenResponse;

    /// <summary>
    /// Reads the saved credentials on every call. It also refreshes UserName when they describe a
    /// successful log-in.
    /// </summary>
    public override bool IsLoggedIn()
    {
        return LoadTwitterUserInfo();
    }

	private bool LoadTwitterUserInfo()
	{
		_mAccessTokenResponse = new Twitter.AccessTokenResponse
								{
									UserId = PlayerPrefs.GetString("TwitterUserID"),
									ScreenName = PlayerPrefs.GetString("TwitterUserScreenName"),
									Token = PlayerPrefs.GetString("TwitterUserToken"),
									TokenSecret = PlayerPrefs.GetString("TwitterUserTokenSecret")
								};
		if (_mAccessTokenResponse.IsSuccesfullLogin)
			UserName = _mAccessTokenResponse.ScreenName;

		return _mAccessTokenResponse.IsSuccesfullLogin;
	}

	public override IEnumerator GetTokenKey()
	{
		WWW web = Twitter.API.WWWRequestToken(_consumerKey, _consumerSecret, _callbackUrl);
		yield return web;

		if (!string.IsNullOrEmpty(web.error))
		{
			Debug.Log(string.Format("GetRequestToken - failed. error : {0}", web.error));
			OnRequestTokenCallback(false, null);
		}
		else
		{
			// Both values are read from a form-encoded body such as
			// oauth_token=abc&oauth_token_secret=def. A missing key yields an empty string, which
			// counts as failure.
			var response = new Twitter.RequestTokenResponse { Token = Regex.Match(web.text, "oauth_token=([^&]+)").Groups[1].Value, TokenSecret = Regex.Match(web.text, "oauth_token_secret=([^&]+)").Groups[1].Value };
			if (!string.IsNullOrEmpty(response.Token) && !string.IsNullOrEmpty(response.TokenSecret))
			{
				OnRequestTokenCallback(true, response);
			}
			else
			{
				Debug.Log(string.Format("GetRequestToken - failed. response : {0}", web.text));
				OnRequestTokenCallback(false, null);
			}
		}		
	}

	/// <summary>
	/// On success the request token is kept for SetTokenKey. On failure nothing else happens and
	/// SetTokenKeyFinished is not raised.
	/// </summary>
	private void OnRequestTokenCallback(bool success, Twitter.RequestTokenResponse response)
	{
		if (success)
		{
			_mRequestTokenResponse = response;

            Twitter.API.OpenAuthorizationPage(response.Token);
		}
		else
		{
            // Failed to get request token
		}
	}

    /// <summary>
    /// Needs _mRequestTokenResponse from an earlier successful GetTokenKey. The pin is what the
    /// user copied from the authorization page.
    /// </summary>
    public override IEnumerator SetTokenKey(string pin)
    {
        var web = Twitter.API.WWWAccessToken(_consumerKey, _consumerSecret, _mRequestTokenResponse.Token, pin);
        yield return web;

        if (!string.IsNullOrEmpty(web.error))
        {
            OnAccessTokenCallback(false, null);
        }
        else
        {
            var response = new Twitter.AccessTokenResponse
            {
                Token = Regex.Match(web.text, "oauth_token=([^&]+)").Groups[1].Value,
                TokenSecret = Regex.Match(web.text, "oauth_token_secret=([^&]+)").Groups[1].Value,
                UserId = Regex.Match(web.text, "user_id=([^&]+)").Groups[1].Value,
                ScreenName = Regex.Match(web.text, "screen_name=([^&]+)").Groups[1].Value
            };

            if (response.IsSuccesfullLogin)
            {
                OnAccessTokenCallback(true, response);
            }
            else
            {
                // Failed response
                OnAccessTokenCallback(false, null);
            }
        }
    }

    /// <summary>
    /// Success saves the four credential values under the keys LoadTwitterUserInfo reads.
    /// SetTokenKeyFinished is raised in both the success and failure cases.
    /// </summary>
    private void OnAccessTokenCallback(bool success, Twitter.AccessTokenResponse response)
	{
		if (success)
		{
			_mAccessTokenResponse = response;
			UserName = response.ScreenName;

			PlayerPrefs.SetString("TwitterUserID", response.UserId);
			PlayerPrefs.SetString("TwitterUserScreenName", response.ScreenName);
			PlayerPrefs.SetString("TwitterUserToken", response.Token);
			PlayerPrefs.SetString("TwitterUserTokenSecret", response.TokenSecret);
		}
		else
		{
		}

	    OnSetTokenKeyFinished(success);
	}

	public override IEnumerator Post(string text, Action<bool> handler)
	{
        Debug.Log("Posting");

		// The 140-character limit here matches the text area cap in SocialPostWindow.
		if (string.IsNullOrEmpty(text) || text.Length > 140)
		{
			Debug.Log(string.Format("PostTweet - text[{0}] is empty or too long.", text));

			OnPostTweet(false, handler);
		}
		else
		{
			// The status goes both into the URL and into the parameters used to build the
			// Authorization header. The one-byte body makes WWW send a POST.
			var url = string.Format(Twitter.API.PostTweetUrl, Twitter.API.UrlEncode(text));
			var parameters = new SortedDictionary<string, string> { { "status", text } };
            var dummmy = new byte[] { 0 };
            var headers = new Hashtable();
            headers["Authorization"] = Twitter.API.GetHeaderWithAccessToken("POST", url, _consumerKey, _consumerSecret, _mAccessTokenResponse, parameters);
            var web = new WWW(url, dummmy, headers);
            yield return web;

			if (!string.IsNullOrEmpty(web.error))
			{
				Debug.Log(string.Format("PostTweet - failed. {0}", web.error));

				OnPostTweet(false, handler);
			}
			else
			{
				// A successful HTTP response can still carry an error element, which is treated as
				// failure.
				var error = Regex.Match(web.text, "<error>([^&]+)</error>").Groups[1].Value;
				if (!string.IsNullOrEmpty(error))
				{
					Debug.Log(string.Format("PostTweet - failed. {0}", error));

					OnPostTweet(false, handler);
				}
				else
				{
					OnPostTweet(true, handler);
				}
			}
		}
    }

    /// <summary>
    /// Every Post path ends here, so the handler is called exactly once per Post.
    /// </summary>
    private void OnPostTweet(bool success, Action<bool> handler)
	{
		Debug.Log("OnPostTweet - " + (success ? "succedded." : "failed."));
		handler(success);
	}

}
