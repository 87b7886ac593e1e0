using System;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

public class SocialRecommendFacebook : SocialRecommendBase
{
    private const string RedirectUriFormat = "https://tokens.example/Token.aspx?referrer={0}&guid={1}&redirectUri={2}";

    public static string GraphUrl = "https://graph.facebook.com";

    private readonly string _appId = "YOUR_FACEBOOK_APP_ID";
    private readonly string _redirectUri = string.Empty;

    /// <summary>
    /// A non-empty application id replaces the default. The redirect URI embeds the network name,
    /// this instance's GUID and the manager's application URL.
    /// </summary>
    public SocialRecommendFacebook(SocialRecommendManager.FacebookSetting facebookSettings)
    {
        if (!string.IsNullOrEmpty(facebookSettings.ApplicationId))
            _appId = facebookSettings.ApplicationId;
        TokenKey = PlayerPrefs.GetString("FacebookTokenKey");
        UserName = PlayerPrefs.GetString("FacebookUserName");

        SocialName = "Facebook";
        _redirectUri = string.Format(RedirectUriFormat,
                                     SocialName,
                                     Guid,
                                     SocialRecommendManager.Instance.ApplicationUrl);
		SocialNetwork = SocialNetwork.Facebook;
    }

    public string TokenKey { get; private set; }

    /// <summary>
    /// Logged in means only that some token is stored. The token is not checked against the server.
    /// </summary>
    public override bool IsLoggedIn()
    {
        return !string.IsNullOrEmpty(TokenKey);
    }

    public override IEnumerator GetTokenKey()
    {
        var url =
            string.Format(
                "{2}/oauth/authorize?client_id={0}&redirect_uri={1}&type=user_agent&display=page&scope=publish_stream",
                _appId,
                WWW.EscapeURL(_redirectUri),
                GraphUrl);

        Debug.Log(url);

        // Nothing else happens here. The caller must take the token from the redirect and pass it
        // to SetTokenKey.
        Application.OpenURL(url);

        yield break;
    }

    public override IEnumerator SetTokenKey(string tokenKey)
    {
		TokenKey = tokenKey;

        Debug.Log("Token key received");

        PlayerPrefs.SetString("FacebookTokenKey", tokenKey);

        // The name lookup runs on the RecommendViaSocial instance and this coroutine waits for it.
        // SetTokenKeyFinished therefore fires before this coroutine ends.
        yield return RecommendViaSocial.Instance.StartCoroutine(GetUserName());
    }

	public override IEnumerator Post(string message, Action<bool> handler)
	{
        Debug.Log("Posting with stored token");
        // The token and message are sent as a url-encoded form body, such as
        // access_token=...&message=Hello%20world.
        var postDictionary = new Dictionary<string, string> { { "access_token", TokenKey }, { "message", message } };
		var postData = SocialRecommendBase.EncodeDictionary(postDictionary, false);

		var encoding = new System.Text.ASCIIEncoding();
		var postDataBytes = encoding.GetBytes(postData);

		var headersDictionary = new Hashtable();
		headersDictionary.Add("Content-Type", "application/x-www-form-urlencoded");

		var www = new WWW(GraphUrl + "/me/feed", postDataBytes, headersDictionary);
		yield return www;

		Debug.Log(www.error);

		// Any non-empty error counts as failure. The response body is not inspected.
		if (string.IsNullOrEmpty(www.error))
		{
			handler(true);

            yield return new WaitForFixedUpdate();
		}
		else
		{
			handler(false);
		}
	}

	public IEnumerator GetUserName()
	{
        Debug.Log("GetUserName");
        yield return RecommendViaSocial.Instance.StartCoroutine(GetUserProperty("me", "name", SetName));
    }

    /// <summary>
    /// An empty name counts as a failed log-in. On success the name is saved only after listeners
    /// have been told.
    /// </summary>
    private void SetName(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            OnSetTokenKeyFinished(false);
            return;
        }

        UserName = name;
        OnSetTokenKeyFinished(true);

        PlayerPrefs.SetString("FacebookUserName", name);
    }

	public IEnumerator GetUserProperty(string user, string prop, Action<string> handler)
	{
        var request = Get("/" + user);
        yield return request;
        Debug.Log("GetUserProperty. Request.text = " + request.text);
        Debug.Log("GetUserProperty. Request.error = " + request.error);

        // On a request error the handler is never called. The failure is reported directly through
        // SetTokenKeyFinished.
        if (!string.IsNullOrEmpty(request.error))
		{
            Debug.LogError(string.Format("GetUserProperty: {0}", request.error));
            OnSetTokenKeyFinished(false);
            
            yield break;
		}	

		var results = string.Empty;
		// The body is treated as a JSON object, and the requested property is read from it by
		// name.
		var dict = (IDictionary)Json.Deserialize(request.text);
		results = dict[prop].ToString();

		handler(string.IsNullOrEmpty(results) ? string.Empty : results);
	}

	/// <summary>
	/// Builds a GET to GraphUrl plus the path. It adds ?access_token=... when a token is stored,
	/// and a bare ? otherwise.
	/// </summary>
	private WWW Get(string relativePath)
	{
		var getDictionary = new Dictionary<string, string>();
		if (!string.IsNullOrEmpty(TokenKey))
			getDictionary.Add("access_token", TokenKey);

		return new WWW(GraphUrl + relativePath + SocialRecommendBase.EncodeDictionary(getDictionary, true));
	}
}
