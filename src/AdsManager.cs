/*
 * Fetches an XML list of banner ad services for the current platform's id, builds ad servers from
 * it, and slides the banner texture into view while shown. Awake checks that ads apply here and
 * starts the service query. GetIdsFromService parses the reply into a BriritecAdsResponse, and
 * PrepareAds turns its entries into AdsServers and subscribes to their ready event. GetAds or
 * SendRequests then ask each server in list order until one answers. AdsServerAdvertisementReady
 * sizes the texture, and Update animates the banner in once per new advertisement and opens its
 * URL on a tap. The flags _show, _new and _loadNew are shared between these coroutines and Update.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using UnityEngine;

/// <summary>
/// One parsed service entry: the network to use, its weight as read from the reply, and the init
/// string its server is built from.
/// </summary>
public class AdsInfo
{
    public BannerNetwork BannerNetwork;
    public int Weight;
    public string Init;
}

/// <summary>
/// Parsed service reply; AdsInfos holds null for each service element that lacked a field or named
/// an unknown network.
/// </summary>
public class BriritecAdsResponse
{
    public string IP;
    public AdsInfo[] AdsInfos;
}

public class AdsManager : MonoBehaviour
{
    public event Action BannerClick;

    public Vector3 Position;
    public Vector3 HiddenPosition;

    public Vector2 PixelInsertMul;

    public RuntimePlatform[] PlatformsAvailable = new[] { RuntimePlatform.Android };

    public string BriritecAdsServiceFormat = "http://ads.adservice.example/ad/data.php?id={0}";
    public string GifToPngPage;
    public BriritecAdsId BriritecAdsId;

    /// <summary>
    /// Picks the id for the running platform, splitting Android by PlayOrAmazon and both Android
    /// stores and iOS by FullOrLite; e.g. an iPhone lite build reads IOSLite. An empty pick falls
    /// back to Default, so the result is empty only when Default is empty too.
    /// </summary>
    private string BriritecId
    {
        get
        {
            string id;

            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    if (PlayOrAmazon.IsPlay)
                    {
                        id = BriritecAdsId.Play;
                    }
                    else
                    {
                        id = FullOrLite.IsFull ? BriritecAdsId.Amazon : BriritecAdsId.AmazonLite;
                    }
                    break;
                case RuntimePlatform.IPhonePlayer:
                    id = FullOrLite.IsFull ? BriritecAdsId.IOS : BriritecAdsId.IOSLite;
                    break;
                case RuntimePlatform.OSXPlayer:
                case RuntimePlatform.OSXEditor:
                    id = BriritecAdsId.MacOS;
                    break;
                case RuntimePlatform.WindowsPlayer:
                case RuntimePlatform.WindowsWebPlayer:
                case RuntimePlatform.WindowsEditor:
                    id = BriritecAdsId.Windows;
                    break;
                default:
                    id = BriritecAdsId.Default;
                    break;
            }

            return !string.IsNullOrEmpty(id) ? id : BriritecAdsId.Default;
        }
    }

    private static AdsManager _instance;
    public static AdsManager Instance
    {
        get { return _instance; }
    }

    private bool _isIOS;

    private string _lastReturnedUrl;
    /// <summary>
    /// Static, so its value is shared across AdsManager instances; it tells the request loops
    /// whether to keep fetching.
    /// </summary>
    private static bool _loadNew = true;
    /// <summary>
    /// Set when the current ad should be animated in; Update consumes and clears it.
    /// </summary>
    private bool _new;
    private string _response;
    private bool _show;
    private Camera _camera;
    private BriritecAdsResponse _briritecAdsResponse;
    private Advertisement _advertisement = new Advertisement();

    public iTween.EaseType EaseType = iTween.EaseType.linear;
    public float TweenTime = 2.0f;
    public float MaxHeight = 0.1f;
    /// <summary>
    /// Pixel height of the banner as last sized, passed to AdShowing listeners.
    /// </summary>
    private int _height;

    public List<AdsServer> AdsServers { get; private set; }

    private void OnBannerClick()
    {
        var action = BannerClick;
        if (action != null) action();
    }

    void Awake()
    {
        if (!Common.ShowAds)
        {
            // Destroy() also clears the singleton, unlike the plain Destroy(gameObject) used by
            // the platform checks.
            Destroy();
            return;
        }

        if (PlatformsAvailable == null || PlatformsAvailable.Length == 0)
        {
            Destroy(gameObject);
            return;
        }

        var available = false;
        foreach (var platform in PlatformsAvailable)
            if (platform == Application.platform)
                available = true;
        if (!available)
        {
            Destroy(gameObject);
            return;
        }

        if (string.IsNullOrEmpty(BriritecId))
        {
            Destroy();
            return;
        }

        // A second manager makes the existing singleton re-query its ids and removes itself, so
        // only one survives scene loads.
        if (_instance != null && _instance != this)
        {
            _instance.RunGetIdsFromService();
            Destroy(gameObject);
            return;
        }

        _instance = this;
        RunGetIdsFromService();

        DontDestroyOnLoad(gameObject);

        _isIOS = Application.platform == RuntimePlatform.IPhonePlayer;

        // Starts off-screen; Update tweens it to Position once an ad is ready and shown.
        transform.position = HiddenPosition;
    }

    public void Destroy()
    {
        _instance = null;
        Destroy(gameObject);
    }

    /// <summary>
    /// Resets all ad state before querying, so calling it again discards the current advertisement
    /// and server list.
    /// </summary>
    private void RunGetIdsFromService()
    {
        _lastReturnedUrl = null;
        _loadNew = true;
        _advertisement = new Advertisement();
        _briritecAdsResponse = null;
        AdsServers = new List<AdsServer>();
        StartCoroutine(GetIdsFromService());
    }

    public bool IsAvailable { get; set; }

    IEnumerator GetIdsFromService()
    {
        var url = string.Format(BriritecAdsServiceFormat, BriritecId);
        var request = new WWW(url);
        yield return request;

        // An empty reply skips parsing and leaves the response null, so PrepareAds marks ads
        // unavailable.
        if (!string.IsNullOrEmpty(request.text))
        {
            var doc = new XmlDocument();
            try
            {
                doc.LoadXml(request.text);
            }
            catch (XmlException)
            {
                // Not an ad list (an error page): the document stays empty and no ads are available.
            }

            var ip = doc.GetElementsByTagName("ip");
            // Requires exactly one ip element; zero or several leave the response null.
            if (ip.Count == 1)
            {
                // Each service needs code, weight and init children and a code matching a
                // BannerNetwork name case-insensitively; otherwise its slot is null. A non-numeric
                // weight makes int.Parse throw, ending this coroutine before PrepareAds runs.
                _briritecAdsResponse = new BriritecAdsResponse
                {
                    IP = ip[0].InnerText,
                    AdsInfos = (from XmlNode s in doc.GetElementsByTagName("service")
                                let codes = s.SelectNodes("code")
                                let weights = s.SelectNodes("weight")
                                let inits = s.SelectNodes("init")
                                select
                                codes.Count > 0 && weights.Count > 0 && inits.Count > 0 &&
                                Enum.GetNames(typeof(BannerNetwork)).Contains(codes[0].InnerXml, StringComparer.OrdinalIgnoreCase)
                                ? new AdsInfo
                                {
                                    BannerNetwork =
                                        (BannerNetwork)
                                        Enum.Parse(typeof(BannerNetwork), codes[0].InnerXml,
                                                   true),
                                    Weight = int.Parse(weights[0].InnerXml),
                                    Init = inits[0].InnerXml,
                                }
                                : null).ToArray()
                };
            }
        }

        PrepareAds();
    }

    private void PrepareAds()
    {
        IsAvailable = false;

        if (_briritecAdsResponse == null)
        {
            return;
        }

        if (_briritecAdsResponse.AdsInfos == null)
        {
            return;
        }

        foreach (var adsInfo in _briritecAdsResponse.AdsInfos)
        {
            if (adsInfo == null || string.IsNullOrEmpty(adsInfo.Init))
                continue;

            // IsAvailable turns true once any entry has an init string, even when its network has
            // no server case below.
            if (!IsAvailable)
                IsAvailable = true;

            AdsServer adsServer = null;
            // Only MyDas maps to a server; entries for other networks add nothing to AdsServers.
            switch (adsInfo.BannerNetwork)
            {
                case BannerNetwork.MyDas:
                    adsServer = new MyDas(adsInfo.Init, SystemInfo.deviceUniqueIdentifier, GifToPngPage);
                    break;
            }
            if (adsServer != null)
                AdsServers.Add(adsServer);
        }

        foreach (var adsServer in AdsServers)
            adsServer.AdvertisementReady += AdsServerAdvertisementReady;

        // While hidden, one pass fetches an ad ahead of time so Show can display it at once.
        if (!_show)
        {
            StartCoroutine(GetAds());
        }
    }

    public void Show()
    {
        if (_show)
            return;

        _show = true;
        _new = true;
        // Loads only when no ad is cached; with a cached URL the first loop pass skips requests
        // and just waits.
        _loadNew = string.IsNullOrEmpty(_advertisement.Url);
        // Started by name so Hide's StopCoroutine(string) can stop it.
        StartCoroutine("SendRequests");
    }

    public void Hide()
    {
        _show = false;
        // Stops any slide-in tween and snaps the banner back off-screen.
        iTween.Stop(gameObject);
        transform.position = HiddenPosition;
        StopCoroutine("SendRequests");
    }

    void Start()
    {
        // Needs an object tagged MainCamera; its camera is used for the banner hit test.
        _camera = GameObject.FindGameObjectWithTag("MainCamera").camera;
        _loadNew = true;
        _new = true;
    }

    private void AdsServerAdvertisementReady(Advertisement advertisement)
    {
        // An ad with the same URL as the current one is ignored, so it neither resets sizing nor
        // re-animates.
        if (_advertisement.Url == advertisement.Url)
            return;

        _new = true;
        // Clearing _loadNew stops the request loops at their next check, since a fresh ad has
        // arrived.
        _loadNew = false;
        _advertisement = advertisement;

        // Height is the texture height capped at MaxHeight of the screen, but at least 6% (tablet)
        // or 8% of it; e.g. a 1920 screen and 50px phone texture give min(50,192)=50, then
        // max(50,153)=153, so mul is 3.06.
        _height = (int)Math.Min(_advertisement.Texture.height, MaxHeight * Screen.height);
        _height = Mathf.Max(_height, (int)((DeviceInfo.IsTablet ? 0.06f : 0.08f) * Screen.height));
        var mul = (float)_height / _advertisement.Texture.height;

        float width = _advertisement.Texture.width * mul;
        if (width > Screen.width)
        {
            width = Screen.width;
            mul = width / _advertisement.Texture.width;
            _height = (int)(_height * mul);
        }
        // Offsets scale width and height by PixelInsertMul; e.g. x = -0.5 puts the banner's
        // horizontal center on the object's position.
        guiTexture.pixelInset = new Rect(width * PixelInsertMul.x, _height * PixelInsertMul.y, width, _height);
        guiTexture.texture = _advertisement.Texture;
    }

    void Update()
    {
        var touched = false;
        var pos = new Vector3();
        // The first touch in its Began phase, or Fire1, counts as a tap; a hit on the banner
        // raises BannerClick and opens the ad URL.
        if (Input.touches.Length > 0 && Input.GetTouch(0).phase == TouchPhase.Began)
        {
            touched = true;
            pos = Input.GetTouch(0).position;
        }
        else if (Input.GetButtonDown("Fire1"))
        {
            touched = true;
            pos = Input.mousePosition;
        }
        if (touched && guiTexture.HitTest(pos, _camera))
        {
            OnBannerClick();
            Application.OpenURL(_advertisement.Url);
        }

        // The slide-in runs once per new ad, only while shown and once an ad URL exists; clearing
        // _new makes later frames skip it.
        if (string.IsNullOrEmpty(_advertisement.Url))
            return;
        if (!_show)
            return;
        if (!_new)
            return;
        _new = false;

        gameObject.transform.position = HiddenPosition;
        iTween.MoveTo(gameObject,
            iTween.Hash("position", Position, "time", TweenTime, "easetype", EaseType, "ignoretimescale", true));
        // Listeners receive the banner height as the tween starts.
        OnAdShowing();
    }

    public event Action<int> AdShowing;
    public void OnAdShowing()
    {
        if (AdShowing != null)
            AdShowing(_height);
    }

    IEnumerator SendRequests()
    {
        while (_show)
        {
            // Servers are tried in list order; the first non-empty reply fetches its texture and
            // ends the pass.
            foreach (var server in AdsServers)
            {
                if (!_loadNew)
                    break;

                var url = server.GetUrl(_isIOS);
                var request = new WWW(url);
                yield return request;

                if (request.text.Length > 0)
                {
                    // Rechecked after the request, since an ad may have arrived through the ready
                    // event while waiting.
                    if (!_loadNew)
                        break;

                    yield return StartCoroutine(server.GetTexture(request));
                    break;
                }
            }

            // Retries after 5 seconds while no ad URL exists, otherwise refreshes every 70 seconds
            // by re-enabling loading.
            var seconds = string.IsNullOrEmpty(_advertisement.Url) ? 5 : 70;
            yield return new WaitForSeconds(seconds);

            _loadNew = true;
        }
    }

    IEnumerator GetAds()
    {
        // One-shot pass in the same server order; unlike SendRequests it does not recheck _loadNew
        // after the request returns.
        foreach (var server in AdsServers)
        {
            if (!_loadNew)
                break;

            var url = server.GetUrl(_isIOS);
            var request = new WWW(url);
            yield return request;

            if (request.text.Length > 0)
            {
                yield return StartCoroutine(server.GetTexture(request));
                break;
            }
        }
    }
}
