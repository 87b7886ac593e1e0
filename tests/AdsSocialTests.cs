using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

/// <summary>
/// The ad banner (in-process, through the host's builders and input) and the social
/// recommendation (through the host), with their outside services answered by a local HTTP server
/// that the settings point at (ADS_SERVICE, AUTH_SERVICE, FACEBOOK_SERVICE, TWITTER_SERVICE).
/// </summary>
public class AdsSocialTests : IDisposable
{
	[Fact]
	public void AndroidBannerComesFromTheAdListShowsInTheLevelLiftsTheHudAndHides()
	{
		using (var s = new Session())
		// Ahead of the banner's service the list names a network the game does not know and one without weight and init.
		using (var server = new LocalServer((url, path) => path.StartsWith("/ads?") ? Encoding.UTF8.GetBytes(Encoding.UTF8.GetString(Ads(url, path)).Replace("</ip>",
			"</ip><service><code>Other</code><weight>1</weight><init>x</init></service><service><code>MyDas</code></service>")) : Ads(url, path)))
		{
			s.Set("NextLevel", 5).Set("ShowTutorial", 0).Set("ShowBonusTutorial", 0);
			var player = Start(s, RuntimePlatform.Android, "ADS_SERVICE", server.Url + "ads?id={0}");
			var heights = new List<int>();
			AdsManager.Instance.AdShowing += heights.Add;
			player.Command("click MenuContinue");
			Until(() => heights.Count > 0);
			player.Command("wait 3");

			Assert.Contains("/ads?id=play", server.Requests);
			Assert.Contains(server.Requests, r => r.StartsWith("/banner?device=") && r.EndsWith("&platform=android"));
			Assert.Contains("/banner.png", server.Requests);
			var ads = AdsManager.Instance;
			Assert.Equal(new[] { 50 }, heights);
			Assert.Equal(new Vector3(0.5f, 0, 0), ads.transform.position);
			Assert.Equal(new Rect(352, 0, 320, 50), ads.guiTexture.GetScreenRect()); // bottom centre
			Assert.Equal(50f / 768, HUDUI.Instance.ScoreLabel.GetComponent<UIAnchor>().relativeOffset.y, 3);

			// Android's back key leaves for the menu, which hides the banner.
			player.Command("key Escape");
			player.Command("wait 2");
			Assert.Equal("GameMenu", Application.loadedLevelName);
			Assert.Equal(new Vector3(0.5f, -1, 0), ads.transform.position);
		}
	}

	/// <summary>
	/// The store's earn-crystal item, a swipe away on the real-money side, opens the network
	/// chooser. Facebook's sign-in page sends the token back over https; closing the
	/// "Authorization..." box ends the sign-in, and with the token service saying no, it ends in
	/// the game's refusal and the store answers again; asked again, the token service hands a
	/// token, the graph (a local server) first fails to name the player (a retry is offered), then
	/// names her, the post goes to its feed and pays 100 crystals. Twitter, signed in through the
	/// same server, posts the game link set for the game, pays 100 more, and with that the third
	/// network the item is gone.
	/// </summary>
	[Fact]
	public void EarnCrystalItemRecommendsTheGameAndPaysOnceAPostGoesThrough()
	{
		var facebookTokens = 0;
		var names = 0;
		using (var s = new Session())
		using (var server = new LocalServer((url, path) => path == "/me?access_token=fb1" && names++ == 0 ? null : Encoding.UTF8.GetBytes(
			path.StartsWith("/token?social=Facebook") ? new[] { "", "failed", "fb1" }[Math.Min(facebookTokens++, 2)] :
			path == "/me?access_token=fb1" ? "{\"name\": \"Ann\"}" :
			path.StartsWith("/token?social=Twitter") ? "1234" :
			path == "/oauth/request_token" ? "oauth_token=rt&oauth_token_secret=rs" :
			path == "/oauth/access_token" ? "oauth_token=at&oauth_token_secret=as&user_id=1&screen_name=player" : "{}")))
		{
			Environment.SetEnvironmentVariable("AUTH_SERVICE", server.Url + "token");
			Environment.SetEnvironmentVariable("FACEBOOK_SERVICE", server.Url.TrimEnd('/'));
			Environment.SetEnvironmentVariable("TWITTER_SERVICE", server.Url);
			var item = new[] { "wait 2", "click MenuStore", "wait 3", "drag Camera -600 0", "wait 2", "click BuyButton 7", "wait 1" };
			var cancelled = new[] { "tap 413 423", "wait 2", "tap 512 644", "wait 5", "click BuyButton 7", "wait 1" };
			s.Run(item.Concat(cancelled).Concat(new[] { "show", "tap 413 423", "wait 6", "show", "tap 512 644", "wait 2", "click BuyButton 7", "wait 1", "show",
				"tap 413 423", "wait 7", "show", "tap 367 344", "wait 7", "show", "tap 306 93", "wait 2", "show" }).ToArray());
			var shows = s.Shows("Store");
			Assert.Contains("&redirect_uri=https%3a%2f%2ftokens.example%2f", s.Output);
			Assert.DoesNotContain("/me?", server.Requests);
			Assert.Contains("GUI button FacebookLogo (tap 413 423)", shows[0]);
			Assert.Contains("GUI label You have refused Authorization (tap 512 644)", shows[1]);
			Assert.Contains("GUI button TwitterLogo (tap 608 423)", shows[2]);
			Assert.Contains("GUI label Authorization failed", shows[3]);
			Assert.Contains("GUI label Logged as Ann", shows[4]);
			Assert.Contains("GUI button Post (tap 306 93)", shows[4]);
			Assert.Contains(server.Requests, r => r.StartsWith("/me/feed access_token=fb1&message=Hey"));
			Assert.Contains("CrystalsLabel: 100", shows[5]);
			Assert.Equal(new[] { 100, 1 }, new[] { s.GetInt("PurchasedCrystals"), s.GetInt("RecommendedOnWall") });

			Environment.SetEnvironmentVariable("GAME_URL", "https://game.example/tower");
			s.Run(item.Concat(new[] { "tap 512 423", "wait 7", "show", "tap 306 93", "wait 2", "show" }).ToArray());
			shows = s.Shows("Store");
			Assert.Contains("GUI text Hey, check this amazing game https://game.example/tower", shows[0]);
			Assert.Contains(server.Requests, r => r.StartsWith("/1.1/statuses/update.json?status=Hey"));
			Assert.Contains("CrystalsLabel: 200", shows[1]);
			Assert.DoesNotContain("EARN 100", shows[1]);
			Assert.Equal(new[] { 200, 3 }, new[] { s.GetInt("PurchasedCrystals"), s.GetInt("RecommendedOnWall") });
		}
	}

	#region Helpers

	private static byte[] Ads(string server, string path)
	{
		if (path.StartsWith("/ads?"))
			return Encoding.UTF8.GetBytes("<ads><ip>127.0.0.1</ip><service><code>MyDas</code><weight>1</weight><init>" + server + "banner</init></service></ads>");
		if (path.StartsWith("/banner?"))
			return Encoding.UTF8.GetBytes("{\"image\": \"" + server + "banner.png\", \"url\": \"" + server + "click\"}");
		if (path == "/banner.png")
		{
			// A PNG header of a 320x50 image: all the texture reads.
			var png = new byte[24];
			png[0] = 0x89; png[1] = (byte)'P'; png[2] = (byte)'N'; png[3] = (byte)'G';
			png[18] = 320 >> 8; png[19] = 320 & 0xFF; png[23] = 50;
			return png;
		}
		return null;
	}

	/// <summary>
	/// The host's player on the session's prefs, with one service address set for the builders
	/// (until the test ends).
	/// </summary>
	private static Player Start(Session s, RuntimePlatform platform, string variable, string address)
	{
		Environment.SetEnvironmentVariable(variable, address);
		var player = new Player(s.PrefsPath, platform, _ => { });
		player.Command("wait 2");
		return player;
	}

	public void Dispose()
	{
		Environment.SetEnvironmentVariable("ADS_SERVICE", null);
		Environment.SetEnvironmentVariable("AUTH_SERVICE", null);
		Environment.SetEnvironmentVariable("FACEBOOK_SERVICE", null);
		Environment.SetEnvironmentVariable("TWITTER_SERVICE", null);
		Environment.SetEnvironmentVariable("GAME_URL", null);
	}

	/// <summary>
	/// Frames until the condition holds; the answers of the local server come in real time.
	/// </summary>
	private static void Until(Func<bool> condition)
	{
		var clock = Stopwatch.StartNew();
		while (!condition())
		{
			Assert.True(clock.Elapsed < TimeSpan.FromSeconds(20), "Timed out");
			Player.Frame();
			Thread.Sleep(1);
		}
	}

	/// <summary>
	/// An HTTP server on 127.0.0.1 for one test: answers each path and query through answer (given
	/// its own address; null: 404), records them (with the body sent, if any), and stops by itself
	/// after a minute.
	/// </summary>
	private sealed class LocalServer : IDisposable
	{
		private readonly HttpListener _listener = new HttpListener();
		private readonly Timer _timer;
		private readonly List<string> _requests = new List<string>();
		public readonly string Url;

		public LocalServer(Func<string, string, byte[]> answer)
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
			probe.Stop();
			_listener.Prefixes.Add(Url);
			_listener.Start();
			_timer = new Timer(_ => Dispose(), null, 60000, Timeout.Infinite);
			Task.Run(async () =>
			{
				try
				{
					while (true)
					{
						var context = await _listener.GetContextAsync();
						var path = context.Request.Url.PathAndQuery;
						var sent = new StreamReader(context.Request.InputStream).ReadToEnd();
						lock (_requests)
							_requests.Add(sent.Length == 0 ? path : path + " " + sent);
						var body = answer(Url, path);
						if (body == null)
							context.Response.StatusCode = 404;
						else
							context.Response.OutputStream.Write(body, 0, body.Length);
						context.Response.Close();
					}
				}
				catch (Exception)
				{
					// Stopped.
				}
			});
		}

		public List<string> Requests
		{
			get { lock (_requests) return new List<string>(_requests); }
		}

		public void Dispose()
		{
			_timer.Dispose();
			try { _listener.Close(); } catch (ObjectDisposedException) { }
		}
	}

	#endregion
}
