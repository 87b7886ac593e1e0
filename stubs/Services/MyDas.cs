// Stand-in for the MyDas ad-network client of the ad plug-in. It asks the address it is given for
// a banner and turns the answer into an Advertisement. The answer format is this stand-in's own:
// a JSON object {"image": "<banner image address>", "url": "<click address>"}.
using System;
using System.Collections;
using System.Text.Json;
using UnityEngine;

public class MyDas : AdsServer
{
	/// <summary>
	/// Banner server used when the init code from the ad list is a zone id rather than an address.
	/// </summary>
	public static string DefaultServer = "http://ads.mydas.example/getAd";

	private readonly string _init;
	private readonly string _deviceId;
	private readonly string _gifToPngPage;

	/// <param name="init">The service's init code from the ad list XML: the banner server's
	/// address (http/https) or a zone id on DefaultServer.</param>
	/// <param name="deviceId">Sent with each banner request.</param>
	/// <param name="gifToPngPage">Page the banner image is fetched through (the image address is
	/// appended, or put in place of {0}); empty fetches the image directly.</param>
	public MyDas(string init, string deviceId, string gifToPngPage)
	{
		_init = init;
		_deviceId = deviceId;
		_gifToPngPage = gifToPngPage;
	}

	public override string GetUrl(bool isIOS)
	{
		var isAddress = _init.StartsWith("http://", StringComparison.OrdinalIgnoreCase)
		                || _init.StartsWith("https://", StringComparison.OrdinalIgnoreCase);
		var url = isAddress ? _init : DefaultServer;
		url += url.Contains("?") ? "&" : "?";
		if (!isAddress)
			url += "zone=" + Uri.EscapeDataString(_init) + "&";
		return url + "device=" + Uri.EscapeDataString(_deviceId ?? string.Empty)
		       + "&platform=" + (isIOS ? "ios" : "android");
	}

	public override IEnumerator GetTexture(WWW request)
	{
		if (!string.IsNullOrEmpty(request.error) || string.IsNullOrEmpty(request.text))
			yield break;

		string imageUrl;
		string clickUrl;
		if (!ReadAnswer(request.text, out imageUrl, out clickUrl))
			yield break;

		var image = new WWW(ImageAddress(imageUrl));
		yield return image;
		if (!string.IsNullOrEmpty(image.error))
			yield break;

		OnAdvertisementReady(new Advertisement { Url = clickUrl, Texture = image.texture });
	}

	private static bool ReadAnswer(string text, out string imageUrl, out string clickUrl)
	{
		imageUrl = null;
		clickUrl = null;
		try
		{
			using (var doc = JsonDocument.Parse(text))
			{
				JsonElement image, url;
				if (doc.RootElement.ValueKind != JsonValueKind.Object
				    || !doc.RootElement.TryGetProperty("image", out image) || image.ValueKind != JsonValueKind.String
				    || !doc.RootElement.TryGetProperty("url", out url) || url.ValueKind != JsonValueKind.String)
					return false;
				imageUrl = image.GetString();
				clickUrl = url.GetString();
			}
		}
		catch (JsonException)
		{
			return false;
		}
		return !string.IsNullOrEmpty(imageUrl) && !string.IsNullOrEmpty(clickUrl);
	}

	private string ImageAddress(string imageUrl)
	{
		if (string.IsNullOrEmpty(_gifToPngPage))
			return imageUrl;
		var escaped = Uri.EscapeDataString(imageUrl);
		return _gifToPngPage.Contains("{0}") ? string.Format(_gifToPngPage, escaped) : _gifToPngPage + escaped;
	}
}
