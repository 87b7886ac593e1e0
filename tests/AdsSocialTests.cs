using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

/// <summary>
/// The ad banner and the social recommendation, run in-process through the host's builders and
/// input, with their outside services answered by a local HTTP server that the game's own settings
/// point at (ADS_SERVICE, AUTH_SERVICE).
/// </summary>
public class AdsSocialTests : IDisposable
{
	[Fact]
	public void AndroidBannerComesFromTheAdListShowsInTheLevelLiftsTheHudAndHides()
	{
		using (var s = new Session())
		using (var server = new LocalServer(Ads))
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

	[Fact]
	public void RecommendAnswersTheChoicePollsTheTokenServiceAndOpensThePostWithTheDefaultText()
	{
		using (var s = new Session())
		using (var server = new LocalServer((url, path) => path.StartsWith("/token?") ? Encoding.UTF8.GetBytes("failed") : null))
		{
			var player = Start(s, RuntimePlatform.WindowsPlayer, "AUTH_SERVICE", server.Url + "token");
			player.Command("click MenuStore");
			Until(() => RecommendViaSocial.Instance != null);
			var finished = new List<string>();
			RecommendViaSocial.Instance.Finished += (network, ok) => finished.Add(network + " " + ok);

			// Run as StoreWindow's earn-crystal item would (that item is never listed). Not signed in:
			// Facebook's logo (131 px square at 65, 50 in the 460x230 window at 282, 230), then the
			// token service says no.
			RecommendViaSocial.Instance.Run(3);
			Tap(412, 345);
			var guid = ((SocialRecommendBase)Field(RecommendViaSocial.Instance, "_social")).Guid;
			Until(() => server.Requests.Contains("/token?social=Facebook&guid=" + guid));
			Until(() => (string)Field(Page<MessageBoxUIPage>(), "_message") == "You have refused Authorization");
			Tap(512, 100);
			Assert.Equal(new[] { "Facebook False" }, finished);

			// Signed in: the post window opens with the default text; its Cancel (245x16 at 493, 505
			// in the window at 102, 162) ends the flow.
			PlayerPrefs.SetString("FacebookTokenKey", "token");
			RecommendViaSocial.Instance.Run(3);
			Tap(412, 345);
			Assert.True(Page<SocialPostWindow>().enabled);
			Assert.Equal("Hey, check this amazing game " + RecommendViaSocial.URLDefault, Field(Page<SocialPostWindow>(), "_message"));
			Tap(717, 675);
			Assert.Equal(new[] { "Facebook False", "Facebook False" }, finished);
			Assert.False(Page<SocialPostWindow>().enabled);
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
	/// A left press and release at a GUI point (IMGUI's top-left origin), as a player taps the
	/// IMGUI pages.
	/// </summary>
	private static void Tap(float x, float y)
	{
		Engine.MousePosition = new Vector3(x, Screen.height - y, 0);
		Engine.SetMouseButton(0, true);
		Player.Frame();
		Engine.SetMouseButton(0, false);
		Player.Frame();
		Player.Frame();
	}

	private static T Page<T>() where T : UIPageBase
	{
		return UIPage.GetUIPage<T>();
	}

	private static object Field(object target, string name)
	{
		return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
	}

	/// <summary>
	/// An HTTP server on 127.0.0.1 for one test: answers each path and query through answer (given
	/// its own address; null: 404), records them, and stops by itself after a minute.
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
						lock (_requests)
							_requests.Add(path);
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
