/*
 * Rotates in-house banner ads, showing one banner at a time on a timer with the rest hidden. The
 * list starts with the banners assigned in the Inspector and can grow with banners built from a
 * downloaded JSON list. ShowBanner starts the rotation coroutine and HideBanner stops it and
 * deactivates every banner. The rotation waits for AdsManager to publish a banner height before it
 * scales the canvas.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json.Linq;
using System.Linq;

public class AdsBannerManager : MonoBehaviour
{
    public static AdsBannerManager Instance = null;

    private List<AdsBanner> _adsBannerList = new List<AdsBanner>();
    [SerializeField] private List<AdsBanner> _offlineBannerList;


    private CanvasScaler _adsCanvasScaler;

    public bool IsReady = false;
    
    public float RefreshInterval = 30f; //in seconds

    private Coroutine _showAdsCoroutine;
    /// <summary>
    /// Index of the next banner to show; it survives HideBanner, so a later ShowBanner resumes
    /// where the rotation stopped.
    /// </summary>
    private int _adsIndex = 0;

    [SerializeField] private GameObject _adsPrefab;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            IsReady = false;
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }

        DontDestroyOnLoad(gameObject);

        _adsBannerList.AddRange(_offlineBannerList);
        foreach (AdsBanner ads in _adsBannerList)
        {
            ads.gameObject.SetActive(false);
        }

        IsReady = true;
        _adsCanvasScaler = GetComponent<CanvasScaler>();
    }

    private IEnumerator ShowAds()
    {
        yield return new WaitUntil(() => _adsBannerList != null && _adsBannerList.Any());
        yield return new WaitUntil(() => AdsManager.Instance.AdBannerHeight > 0);
        // Scales the banner canvas to the network banner height, e.g. a height of 150 pixels gives
        // a scale factor of 1.5.
        _adsCanvasScaler.scaleFactor = (AdsManager.Instance.AdBannerHeight * 1.0f) / 100.0f;
        yield return new WaitUntil(() => IsReady);
        while (true)
        {
            // Each banner stays active for RefreshInterval seconds of real time, so a zero
            // Time.timeScale does not pause the rotation; with three banners the index goes 0, 1,
            // 2 and wraps to 0. Because the index moves only after the wait, stopping mid-wait
            // leaves it on the banner that was showing.
            for (int i = _adsIndex; i < _adsBannerList.Count; i++)
            {
                _adsBannerList[i].gameObject.SetActive(true);
                yield return new WaitForSecondsRealtime(RefreshInterval);
                _adsBannerList[i].gameObject.SetActive(false);

                if (_adsIndex < _adsBannerList.Count - 1)
                {
                    _adsIndex++;
                }
                else
                {
                    _adsIndex = 0;
                }
            }
        }
    }

    public void ShowBanner()
    {
        // Each call starts a new rotation and keeps only the latest handle, which is the one
        // HideBanner stops.
        _showAdsCoroutine = StartCoroutine(ShowAds());
    }

    public void HideBanner()
    {
        if (_showAdsCoroutine != null)
        {
            StopCoroutine(_showAdsCoroutine);
        }

        _showAdsCoroutine = null;

        foreach (AdsBanner ads in _adsBannerList)
        {
            ads.gameObject.SetActive(false);
        }

        Debug.Log("Hide Ads Banner");
    }


    private IEnumerator DownloadAdsList()
    {
        using (WWW www = new WWW("https://ads.example/Ads/Bakso_Rush/Ads_List.json"))
        {
            yield return www;

            if (string.IsNullOrEmpty(www.error) && !string.IsNullOrEmpty(www.text))
            {
                JObject jsonResult = JObject.Parse(www.text);
                // Reads the first property value of the root object as the collection of entries;
                // each entry must carry name, package, appUrl, url and banner fields.
                JToken adEntries = jsonResult.Values().FirstOrDefault();

                foreach (JToken item in adEntries)
                {
                    GameObject ads = Instantiate(_adsPrefab, transform);
                    AdsBanner adsScript = ads.GetComponent<AdsBanner>();

                    ads.gameObject.name = item["name"].ToString();
                    adsScript.PackageName = item["package"].ToString();
                    adsScript.AppUrl = item["appUrl"].ToString();
                    adsScript.BrowserUrl = item["url"].ToString();
                    StartCoroutine(DownloadGif(ads.GetComponent<UniGifImage>(), item["banner"].ToString()));
                    _adsBannerList.Add(adsScript);
                    Debug.Log(item["package"]);
                }
            }
            else
            {
                // On a failed download the offline banners that Awake has not listed yet are
                // added.
                _adsBannerList.AddRange(_offlineBannerList.Except(_adsBannerList));
                IsReady = true;
            }

            // Leaves every banner, including newly built ones, inactive until ShowBanner runs.
            HideBanner();
        }
    }

    private IEnumerator DownloadGif(UniGifImage uniGifImage, string bannerUrl)
    {
        yield return StartCoroutine(uniGifImage.SetGifFromUrlCoroutine(bannerUrl, true));
        // A downloaded banner is hidden once its GIF has loaded, and its arrival marks the manager
        // ready.
        uniGifImage.gameObject.SetActive(false);
        IsReady = true;
    }
}
