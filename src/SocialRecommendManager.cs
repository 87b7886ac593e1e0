/*
 * Scene component that holds the Facebook and Twitter settings and the application URL. It
 * publishes itself as the static Instance and acts as the factory for the network back ends.
 */
using System;
using UnityEngine;

public class SocialRecommendManager : MonoBehaviour
{
    private const string DefaultBriritecAuthorizationService = "https://tokens.example/Token.aspx";
    private const string DefaultApplicationUrl = "crystaltower://";

    public FacebookSetting FacebookSettings;
    public TwitterSetting TwitterSettings;

	public string BriritecAuthorizationService;
	public string ApplicationUrl;

	public static SocialRecommendManager Instance { get; private set; }

    private void Awake()
    {
		Instance = this;

        // Empty inspector fields fall back to the built-in defaults. Once Awake has run, the
        // back-end constructors that read ApplicationUrl get a non-empty value.
        if (string.IsNullOrEmpty(BriritecAuthorizationService))
            BriritecAuthorizationService = DefaultBriritecAuthorizationService;
		if (string.IsNullOrEmpty(ApplicationUrl))
			ApplicationUrl = DefaultApplicationUrl;
    }

    /// <summary>
    /// Each call builds a new back end, which loads its saved log-in state afresh. Any unhandled
    /// network value returns null.
    /// </summary>
    public SocialRecommendBase GetSocialNetwork(SocialNetwork socialNetwork)
    {
        switch (socialNetwork)
		{
			case SocialNetwork.Facebook:
				return new SocialRecommendFacebook(FacebookSettings);
			case SocialNetwork.Twitter:
				return new SocialRecommendTwitter(TwitterSettings);
		}

		return null;
    }

	[Serializable]
	public class FacebookSetting
	{
		public string ApplicationId;
	}

	[Serializable]
	public class TwitterSetting
	{
		public string ConsumerKey;
		public string ConsumerSecret;
		/// <summary>
		/// Format string with three slots: the network name, the instance GUID and the application
		/// URL.
		/// </summary>
		public string CallbackUrlFormat;
	}
}
