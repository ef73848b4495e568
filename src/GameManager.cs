/*
 * Persistent singleton that tracks which screen the game is on and classifies the portrait camera
 * shape. It also saves the active user whenever the app quits, loses focus or pauses. Awake claims
 * the instance and reads the camera. OnLevelWasLoaded then maps scene indices 0, 1 and 2 to title,
 * home and gameplay, and non-premium users get ad and offer prompts on the way home. A logout
 * event resets the profile picture, which a coroutine applies once a tagged photo object exists.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GameManager : MonoBehaviour 
{
    /// <summary>
    /// Buckets are chosen in Awake from the camera's width-to-height ratio; Larger is never
    /// assigned there.
    /// </summary>
    public enum CamAspectRatio
    {
        Aspect16by9 = 0,
        Aspect16by10 = 1,
        Larger = 2,
        Aspect3by2 = 3,
        NotSupported = 4
    }

    public enum GameState 
    {
        TITLE , HOME, GAMEPLAY, SHOP, END
    }

    public GameObject currentGameplayArea;
    public SettingManager setting;
    public List<GameObject> gameplayAreaList = new List<GameObject>();
    public DataManager dataManager;
    public Sprite ProfPic;
    public Sprite DefaultProfPic;
    /// <summary>
    /// Static so other code can reach it without the instance; Awake fills it from the ModalPanel
    /// type's own Instance.
    /// </summary>
    public static ModalPanel ModalPanel;
    public float GameVer = 2.3f;
    public bool isPlaying = false;
    public bool hasEnterGameplay = false;

    public static GameState gameState = GameState.TITLE;
    public static CamAspectRatio aspect;


    private static System.Action ye;

    // Reference to this classes instance so we can access outside the class.
    static public GameManager Instance = null;
    
    /// <summary>
    /// The first instance becomes Instance and resets the state to TITLE; a later copy destroys its
    /// own object, so one manager carries across scenes.
    /// </summary>
    void Awake()
    {
		if(Instance == null)
        {
			Instance = this;
			gameState = GameState.TITLE;
        }
        else if(Instance != this)
        {
			Destroy(this.gameObject);
        }

		DontDestroyOnLoad(this.gameObject);

        // Aspect is width over height, so these ranges match portrait screens: 9/16 = 0.5625 gives
        // Aspect16by9, 10/16 = 0.625 gives Aspect16by10, and 2/3 ≈ 0.667 gives Aspect3by2. A ratio
        // between ranges, such as 0.61, or one above 0.7 ends as NotSupported.
        if (Camera.main.aspect >= 0.66 && Camera.main.aspect <= 0.7f)
        {
            aspect = CamAspectRatio.Aspect3by2;
        }
        else if (Camera.main.aspect >= 0.625 && Camera.main.aspect <= 0.65)
        {
            aspect = CamAspectRatio.Aspect16by10;
        }
        else if (Camera.main.aspect >= 0.5625 && Camera.main.aspect <= 0.6f)
        {
            aspect = CamAspectRatio.Aspect16by9;
        }
        else
        {
            aspect = CamAspectRatio.NotSupported;
        }

        setting = GetComponent<SettingManager>();
        // The global qualifier is needed because inside this class the bare name ModalPanel means
        // the static field, not the type.
        ModalPanel = global::ModalPanel.Instance;
    }

    private void OnApplicationQuit()
    {
        DataManager.Instance.SaveUser();
    }

    private void OnApplicationFocus(bool focus)
    {
        if (!focus)
            DataManager.Instance.SaveUser();
    }

    private void OnApplicationPause(bool pause)
    {
        if (pause)
            DataManager.Instance.SaveUser();
    }

    /// <summary>
    /// Only the live singleton reacts, so a copy waiting to be destroyed does not change state or
    /// show ads.
    /// </summary>
    void OnLevelWasLoaded(int level)
    {
        if (Instance == this)
        {
            if (level == 0)
            {
                gameState = GameState.TITLE;
            }
            else if (level == 1)
            {
                // Until a gameplay scene has been loaded once, arriving at scene 1 changes nothing
                // and shows nothing.
                if (!hasEnterGameplay)
                    return;

                gameState = GameState.HOME;
                StartCoroutine(ChangeProfPic());

                if (!DataManager.activeUser.premiumMember)
                {
                    // The counter must exceed 6, so the ad shows at 7 or more, and the counter
                    // then restarts at 0.
                    if (DataManager.activeUser.PlayCountForAds > 6)
                    {
                        DataManager.activeUser.PlayCountForAds = 0;
                        AdsManager.Instance.ShowVideoInterstitialAd();
                    }

                    if (DataManager.activeUser.PlayCountForOffer >= 10)
                    {
                        DataManager.activeUser.PlayCountForOffer = 0;
                        // The offer waits 3 seconds and looks up the HomeManager only then; if
                        // none is found the offer is skipped, although the counter was already
                        // reset.
                        LeanTween.delayedCall(3.0f, () =>
                        {
                            HomeManager homeManager = GameObject.FindObjectOfType<HomeManager>();
                            if (homeManager != null)
                                homeManager.ShowPremiumOffer();
                        });
                    }
                }
            }
            else if (level == 2)
            {
                gameState = GameState.GAMEPLAY;
                // Setting this here lets later loads of scene 1 run the home logic.
                hasEnterGameplay = true;

                if (!DataManager.activeUser.premiumMember)
                {
                    // The interstitial is loaded during gameplay, ahead of the
                    // ShowVideoInterstitialAd call made when scene 1 loads.
                    AdsManager.Instance.LoadInterstitialAd();
                }
            }
        }
    }

    /// <summary>
    /// Paired with the removal in OnDisable, so a disabled or destroyed manager is no longer called
    /// on logout.
    /// </summary>
    private void OnEnable()
    {
        NetworkManager.OnLogoutEvent += ChangeToDefaultProfPic;
    }

    private void OnDisable()
    {
        NetworkManager.OnLogoutEvent -= ChangeToDefaultProfPic;
    }

    void ChangeToDefaultProfPic()
    {
        ProfPic = DefaultProfPic;
        StartCoroutine(ChangeProfPic());
    }

    /// <summary>
    /// Polls once per frame until an object tagged PlayerPhoto exists, then sets that object's
    /// sprite and stops. With several tagged objects, only the one returned by
    /// FindGameObjectWithTag changes. If none ever appears, it keeps polling.
    /// </summary>
    private IEnumerator ChangeProfPic()
    {
        while (true)
        {
            yield return null;
            if (GameObject.FindGameObjectsWithTag("PlayerPhoto").Any())
            {
                GameObject.FindGameObjectWithTag("PlayerPhoto").GetComponent<SpriteRenderer>().sprite = ProfPic;
                break;
            }
        }
    }
}
