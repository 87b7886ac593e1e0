// Stand-in for the ad plug-in's ad-server client base: AdsManager asks GetUrl for a banner request
// address, fetches it with a WWW and hands the answer to GetTexture, which raises
// AdvertisementReady when a banner is loaded.
using System;
using System.Collections;
using UnityEngine;

public abstract class AdsServer
{
	public event Action<Advertisement> AdvertisementReady;

	protected void OnAdvertisementReady(Advertisement advertisement)
	{
		var handler = AdvertisementReady;
		if (handler != null)
			handler(advertisement);
	}

	public abstract string GetUrl(bool isIOS);

	public abstract IEnumerator GetTexture(WWW request);
}
