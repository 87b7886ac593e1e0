// Scene builders: the social recommendation objects of the Store scene.
using System;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// RecommendViaSocial with SocialRecommendManager, and the UIPage holding the IMGUI pages the
	/// flow opens (each waits disabled until its Show). AUTH_SERVICE (when set) replaces the
	/// manager's token service address, FACEBOOK_SERVICE the Facebook graph address, GAME_URL the
	/// game link the post carries.
	/// </summary>
	public static void BuildSocial()
	{
		var social = Make("RecommendViaSocial", null, typeof(RecommendViaSocial), typeof(SocialRecommendManager));
		social.GetComponent<RecommendViaSocial>().ChangeAccountTexture = Texture("ChangeAccount");
		social.GetComponent<RecommendViaSocial>().URL = Environment.GetEnvironmentVariable("GAME_URL");
		var manager = social.GetComponent<SocialRecommendManager>();
		manager.FacebookSettings = new SocialRecommendManager.FacebookSetting();
		manager.TwitterSettings = new SocialRecommendManager.TwitterSetting();
		manager.BriritecAuthorizationService = Environment.GetEnvironmentVariable("AUTH_SERVICE");
		SocialRecommendFacebook.GraphUrl = Environment.GetEnvironmentVariable("FACEBOOK_SERVICE") ?? SocialRecommendFacebook.GraphUrl;

		var pages = Make("UIPage", null, typeof(UIPage), typeof(SocialRecommendWindow), typeof(SocialPostWindow),
			typeof(SocialTokenKeyWindow), typeof(MessageBoxUIPage), typeof(YesNoUIPage));
		var page = pages.GetComponent<UIPage>();
		page.PageTexture = Texture("Page");
		page.ButtonTexture = Texture("PageButton");
		page.Skin = new GUISkin();
		page.Fonts = new[] { new Font("Font0"), new Font("Font1"), new Font("Font2"), new Font("Font3"), new Font("Font4") };
		var window = pages.GetComponent<SocialRecommendWindow>();
		window.FacebookLogo = Texture("FacebookLogo");
		window.TwitterLogo = Texture("TwitterLogo");
		foreach (var p in pages.GetComponents<UIPageBase>())
			p.enabled = false;
	}
}
