/*
 * Runs the home screen's UI: a title screen that scales in and out, a stage detail popup, a
 * pay-to-open dialog for stages, a premium offer dialog and the Baksopedia dialog. Start points
 * each dialog's WindowElement CloseAction and its close button at the same close method, so both
 * ways of closing run one animation and one WindowManager.RemoveWindow call. ShowDetail routes a
 * tapped stage: locked stages are ignored, unpaid stages other than stage 0 go to the pay dialog,
 * and the rest open the detail popup if energy remains. Paying charges money, records the stage in
 * OpenStageList and calls ShowDetail again. Play stores the stage data and loads the "Gameplay"
 * scene.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Lean.Localization;
using UnityEngine.Advertisements;

public class HomeManager : MonoBehaviour
{
    public float MapScrollPos;

    public Scrollbar MapScrollBar;

    [Header("Stage Detail UI")]
    public Text TitleText;
    public Text GoalText;
    public Text HardLevelText;
    public System.Collections.Generic.List<GameObject> Stars;
    public GameObject StageDetailObject;
    public Sprite StarSprite;
    public Sprite BlackStarSprite;
    public Button PlayButton;
    public Button CloseButton;

    [Header("Open Stage")]
    public GameObject OpenStageDetail;
    public Text PriceText;
    public Text MoneyText;
    public Button PayButton;
    public Button CloseOpenStegeButton;

    [Header("Title Screen")]
    public GameObject TitleScreenCanvas;
    public GameObject TitleScreen;
    /// <summary>
    /// Set to true by OpenTitleScreen and to false by CloseTitleScreen.
    /// </summary>
    bool isShowingTitle;
    /// <summary>
    /// Holds the close tween so that OpenTitleScreen can cancel it before its OnComplete
    /// deactivates the canvas that was just reopened.
    /// </summary>
    LTDescr closeTitleDescr;
    int closeId;

    /// <summary>
    /// True while the stage detail popup is open, from ShowDetail until CloseStageDetailUI starts.
    /// </summary>
    bool isShowing = false;

    [Header("Premium Offer")]
    public GameObject Offer;
    public Button OfferCloseButton;

    [Header("Baksopedia")]
    public GameObject Baksopedia;
    public Sprite DefaultDescriptionSprite;
    public Image DescriptionImage;
    public Button BaksopediaCloseButton;

    /// <summary>
    /// Each RemoveAllListeners runs before its AddListener, so the close buttons never hold more
    /// than the one handler added here.
    /// </summary>
    void Start()
    {
        StageModel chosenStage = DataManager.activeUser.stageList.Select(x => x).Where(x => x.stageID == DataManager.activeUser.latestUnlockStageID).FirstOrDefault();

        // Closing the detail popup also brings back the status UI that ShowDetail hid.
        StageDetailObject.GetComponent<WindowElement>().CloseAction = () =>
        {
            CloseStageDetailUI();
            StatusManager.Instance.statusUI.ShowStatus();
        };

        OpenStageDetail.GetComponent<WindowElement>().CloseAction = () =>
        {
            CloseOpenStageDetailWithoutPay();
        };

        CloseOpenStegeButton.onClick.RemoveAllListeners();
        CloseOpenStegeButton.onClick.AddListener(CloseOpenStageDetailWithoutPay);

        Offer.GetComponent<WindowElement>().CloseAction = () =>
        {
            ClosePremiumOffer();
        };

        OfferCloseButton.onClick.RemoveAllListeners();
        OfferCloseButton.onClick.AddListener(ClosePremiumOffer);

        Baksopedia.GetComponent<WindowElement>().CloseAction = () =>
        {
            CloseBaksopedia();
        };

        BaksopediaCloseButton.onClick.RemoveAllListeners();
        BaksopediaCloseButton.onClick.AddListener(CloseBaksopedia);
    }

    void OnEnable()
    {
        // GameManager.isPlaying works as a once-per-session flag. The title canvas appears only on
        // the first enable, which sets the flag, and later enables skip it.
        if (GameManager.Instance.isPlaying)
        {
            TitleScreenCanvas.SetActive(false);
        }
        else
        {
            TitleScreenCanvas.SetActive(true);
            GameManager.Instance.isPlaying = true;
        }
    }

	/// <summary>
	/// Switches the game state to HOME and shows the banner ad. The title then shrinks from scale 1
	/// to 0 over 0.5 s, and its canvas is deactivated when the shrink ends.
	/// </summary>
	public void CloseTitleScreen()
	{
        TheSoundManager.Instance.PlaySfx("Mouth_Special_00");
        GameManager.gameState = GameManager.GameState.HOME;
		isShowingTitle = false;
        AdsManager.Instance.ShowBannerAd();

        RectTransform title = TitleScreen.GetComponent<RectTransform>();

        closeId = LeanTween.value(gameObject, (Vector3 val) =>
        {
            title.localScale = val;
        }, new Vector3(1, 1, 1), new Vector3(0, 0, 0), 0.5f)
        .setEaseInOutBack().setUseEstimatedTime(true).setOnComplete(() =>
        {
            TitleScreenCanvas.SetActive(false);
        }).id;

        closeTitleDescr = LeanTween.descr(closeId);
    }

    public void OpenTitleScreen()
    {

		// This stops a close tween that may still be running. Without it, that tween's OnComplete
		// could deactivate the canvas after it has been shown again.
		if (closeTitleDescr != null)
		{
			LeanTween.cancel(closeId);
		}
        TheSoundManager.Instance.PlaySfx("Mouth_Special_00");
        TitleScreenCanvas.SetActive(true);
        AdsManager.Instance.HideBannerAds();
        isShowingTitle = true;
        GameManager.gameState = GameManager.GameState.TITLE;

        RectTransform title = TitleScreen.GetComponent<RectTransform>();

        LeanTween.value(gameObject, (Vector3 val) =>
        {
            title.localScale = val;
        }, new Vector3(0, 0, 0), new Vector3(1, 1, 1), 0.5f)
        .setEaseInOutBack().setUseEstimatedTime(true).setOnComplete(() =>
        {
            // The title's child buttons are made interactable only once the grow animation has
            // finished.
            var innerButtons = TitleScreen.GetComponentsInChildren<Button>();

            foreach (var childButton in innerButtons)
            {
                childButton.interactable = true;
            }
        });
    }

	/// <summary>
	/// Fills in the stage price and the user's current money, activates the dialog and slides
	/// "Stage Dialog Panel" from its current local position to the centre (0,0,0).
	/// </summary>
	public void ShowOpenStageDetail(Stage stage)
    {
        PriceText.text = stage.StageData.PriceToOpen.ToString();
        MoneyText.text = DataManager.activeUser.money.ToString();
        TheSoundManager.Instance.PlaySfx("Mouth_Special_00");
        
        OpenStageDetail.SetActive(true);
        RectTransform dialogPanel = OpenStageDetail.transform.Find("Stage Dialog Panel").GetComponent<RectTransform>();

        var originalPos = OpenStageDetail.transform.Find("Stage Dialog Panel").GetComponent<RectTransform>().localPosition;
        LeanTween.value(gameObject, (Vector3 val) =>
        {
            dialogPanel.localPosition = val;
        }, originalPos, new Vector3(0, 0, 0), 0.5f).setEaseInOutBack();


        // The pay handler captures this stage, so the old listeners are cleared first. Otherwise
        // every stage opened before would also be bought on the next tap.
        PayButton.onClick.RemoveAllListeners();
        PayButton.onClick.AddListener(() => {
            CloseOpenStageDetail(stage);
            StatusManager.Instance.statusUI.UpdateStatusR();

            // The stage is saved as the latest unlocked one once CloseOpenStageDetail has
            // returned.
            DataManager.activeUser.latestUnlockStageID = stage.stageId;
            DataManager.Instance.SaveUser();
        });
    }

    /// <summary>
    /// Charges the stage price only when money is at least the price. For example, money 500 and
    /// price 300 leave 200. The panel then slides up to y 1503. When the slide ends, the stage is
    /// added to OpenStageList and its detail popup opens through ShowDetail. If money is too low, a
    /// localized message box appears and the dialog stays open.
    /// </summary>
    public void CloseOpenStageDetail(Stage stage)
    {
        if(DataManager.activeUser.money >= stage.StageData.PriceToOpen)
        {
            DataManager.activeUser.money -= stage.StageData.PriceToOpen;
            TheSoundManager.Instance.PlaySfx("Mouth_Special_00");

            RectTransform dialogPanel = OpenStageDetail.transform.Find("Stage Dialog Panel").GetComponent<RectTransform>();

            var originalPos = OpenStageDetail.transform.Find("Stage Dialog Panel").GetComponent<RectTransform>().localPosition;
            LeanTween.value(gameObject, (Vector3 val) =>
            {
                dialogPanel.localPosition = val;
            }, originalPos, new Vector3(0, 1503, 0), 0.5f).setEaseInOutBack().setOnComplete(() =>
            {
                // The key "Stage"+id must match the string ShowDetail looks for, or the stage
                // would ask for payment again.
                DataManager.activeUser.OpenStageList.Add("Stage" + stage.stageId);
                // The key was just added, so ShowDetail passes its open check and goes straight to
                // the detail popup.
                ShowDetail(stage);
                WindowManager.Instance.RemoveWindow(OpenStageDetail.GetComponent<WindowElement>());

                OpenStageDetail.SetActive(false);
            });
        }
        else
        {
            ModalPanel.Instance.MessageBox(null, LeanLocalization.GetTranslationText("Not Enough Coin"), LeanLocalization.GetTranslationText("You don't have enough coin to pay"), null, null, null, null, false, "Ok");
        }

    }

    /// <summary>
    /// Closes the pay dialog without charging, using the same slide to y 1503 and window removal as
    /// the paid path.
    /// </summary>
    public void CloseOpenStageDetailWithoutPay()
    {
        RectTransform dialogPanel = OpenStageDetail.transform.Find("Stage Dialog Panel").GetComponent<RectTransform>();

        var originalPos = OpenStageDetail.transform.Find("Stage Dialog Panel").GetComponent<RectTransform>().localPosition;
        LeanTween.value(gameObject, (Vector3 val) =>
        {
            dialogPanel.localPosition = val;
        }, originalPos, new Vector3(0, 1503, 0), 0.5f).setEaseInOutBack().setOnComplete(() =>
        {
            WindowManager.Instance.RemoveWindow(OpenStageDetail.GetComponent<WindowElement>());
            OpenStageDetail.SetActive(false);
        });
    }

    /// <summary>
    /// Order of checks: locked stages do nothing, unpaid stages open the pay dialog, and the rest
    /// fill the detail popup. The popup appears only if energy is above zero.
    /// </summary>
    public void ShowDetail(Stage stage)
    {
        if (stage.isLock)
        {
            return;
        }

        var isStageOpen = DataManager.activeUser.OpenStageList.Any(x => x == "Stage" + stage.stageId);

        // Stage 0 always counts as open, even though it is never in OpenStageList.
        if (!isStageOpen && stage.stageId != 0)
        {
            ShowOpenStageDetail(stage);
            return;
        }

        TheSoundManager.Instance.PlaySfx("Mouth_Special_00");
        StageData data = stage.StageData;
        // The chosen stage data is stored before the energy check, so it is set even when the
        // get-more-life prompt appears instead.
        DataManager.choosenStageData = data;

        var chosenStage = DataManager.activeUser.stageList.Select(x => x).Where(x => x.stageID == data.stageID).FirstOrDefault();

        // The panel is reused for every stage, so the hard-level brown tint and the normal white
        // are both set on each call. Otherwise the tint of the previous stage would remain.
        if (data.HardLevel)
        {
            var panel = StageDetailObject.transform.Find("Stage Dialog Panel").gameObject;
            panel.GetComponent<Image>().color = new Color(0.486f, 0.309f, 0.000f);

            HardLevelText.gameObject.SetActive(true);
        }
        else
        {
            var panel = StageDetailObject.transform.Find("Stage Dialog Panel").gameObject;
            panel.GetComponent<Image>().color = new Color(1f, 1f, 1f);

            HardLevelText.gameObject.SetActive(false);
        }

        //if energy still exists user could play the game
        if (DataManager.activeUser.energy > 0)
        {
            StatusManager.Instance.statusUI.HideStatus();

            isShowing = true;
            // Both children start at scale 0 before the object is activated, so the grow tween
            // starts from nothing and they never flash at full size.
            StageDetailObject.transform.GetChild(0).GetComponent<RectTransform>().localScale = new Vector3(0, 0, 0);
            StageDetailObject.transform.GetChild(1).GetComponent<RectTransform>().localScale = new Vector3(0, 0, 0);

            StageDetailObject.SetActive(true);

            UnityEngine.Events.UnityAction closeAction = () =>
            {
                CloseStageDetailUI();
                StatusManager.Instance.statusUI.ShowStatus();
            };

            CloseButton.onClick.RemoveAllListeners();
            CloseButton.onClick.AddListener(closeAction);


            UnityEngine.Events.UnityAction playAction = () =>
            {
                ChooseStage(data);
            };

            PlayButton.onClick.RemoveAllListeners();
            PlayButton.onClick.AddListener(playAction);
            // Listeners run in the order they were added: ChooseStage stores the data and loads
            // the scene, then CloseStageDetailUI shrinks the popup.
            PlayButton.onClick.AddListener(CloseStageDetailUI);

            LeanTween.value(gameObject, (Vector3 val) =>
            {
                StageDetailObject.transform.GetChild(0).GetComponent<RectTransform>().localScale = val;
                StageDetailObject.transform.GetChild(1).GetComponent<RectTransform>().localScale = val;
            }, new Vector3(0, 0, 0), new Vector3(1, 1, 1), 0.4f)
            .setEaseInOutBack();

            TitleText.text = LeanLocalization.GetTranslationText("Stage") + " " + (data.stageID + 1);
            // The goal shown is 55% of goalScore, cut down to a whole number. For example,
            // goalScore 1000 shows 550.
            GoalText.text = LeanLocalization.GetTranslationText("Goal") + ": " + (int)(0.55f * data.goalScore);

            // Only the first starAmount stars are lit. CloseStageDetailUI sets every star back to
            // the black sprite, so stars from an earlier stage do not stay lit.
            for (int i = 0; i < chosenStage.starAmount; i++)
            {
                Stars[i].GetComponent<Image>().sprite = StarSprite;
            }
        }
        else
        {
            // With zero energy, the get-more-life prompt is shown instead of the popup.
            StatusManager.Instance.statusUI.ShowGetMoreLife();
        }
    }

    /// <summary>
    /// Shrinks both children from 1 to 0 over 0.3 s. When the shrink ends, it resets the stars,
    /// deactivates the popup and removes it from WindowManager.
    /// </summary>
    void CloseStageDetailUI()
    {
        TheSoundManager.Instance.PlaySfx("Menu3B");

        isShowing = false;

        LeanTween.value(gameObject, (Vector3 val) =>
        {
            StageDetailObject.transform.GetChild(0).GetComponent<RectTransform>().localScale = val;
            StageDetailObject.transform.GetChild(1).GetComponent<RectTransform>().localScale = val;
        }, new Vector3(1, 1, 1), new Vector3(0, 0, 0), 0.3f)
        .setEaseInOutBack().setOnComplete(() =>
        {
            for (int i = 0; i < Stars.Count; i++)
            {
                Stars[i].GetComponent<Image>().sprite = BlackStarSprite;
            }

            StageDetailObject.SetActive(false);

            WindowManager.Instance.RemoveWindow(StageDetailObject.GetComponent<WindowElement>());
        });
    }

    public void ShowPremiumOffer()
    {
        // Premium members never see the offer.
        if (DataManager.activeUser.premiumMember)
        {
            return;
        }

        TheSoundManager.Instance.PlaySfx("Mouth_Special_00");

        Offer.SetActive(true);
        RectTransform dialogPanel = Offer.transform.Find("Offer Dialog Panel").GetComponent<RectTransform>();

        var originalPos = Offer.transform.Find("Offer Dialog Panel").GetComponent<RectTransform>().localPosition;
        LeanTween.value(gameObject, (Vector3 val) =>
        {
            dialogPanel.localPosition = val;
        }, originalPos, new Vector3(0, 0, 0), 0.5f).setEaseInOutBack();
    }

    /// <summary>
    /// Slides the offer panel to y 1503, then removes the window and deactivates the offer when the
    /// slide ends.
    /// </summary>
    public void ClosePremiumOffer()
    {
        RectTransform dialogPanel = Offer.transform.Find("Offer Dialog Panel").GetComponent<RectTransform>();

        var originalPos = Offer.transform.Find("Offer Dialog Panel").GetComponent<RectTransform>().localPosition;
        LeanTween.value(gameObject, (Vector3 val) =>
        {
            dialogPanel.localPosition = val;
        }, originalPos, new Vector3(0, 1503, 0), 0.5f).setEaseInOutBack().setOnComplete(() =>{
            WindowManager.Instance.RemoveWindow(Offer.GetComponent<WindowElement>());
            Offer.SetActive(false);
        });
    }

    public void ShowBaksopedia()
    {
        TheSoundManager.Instance.PlaySfx("Mouth_Special_00");

        Baksopedia.SetActive(true);
        RectTransform dialogPanel = Baksopedia.transform.Find("Baksopedia Dialog Panel").GetComponent<RectTransform>();

        var originalPos = Baksopedia.transform.Find("Baksopedia Dialog Panel").GetComponent<RectTransform>().localPosition;
        LeanTween.value(gameObject, (Vector3 val) =>
        {
            dialogPanel.localPosition = val;
        }, originalPos, new Vector3(0, 0, 0), 0.5f).setEaseInOutBack();
    }

    public void CloseBaksopedia()
    {
        RectTransform dialogPanel = Baksopedia.transform.Find("Baksopedia Dialog Panel").GetComponent<RectTransform>();

        var originalPos = Baksopedia.transform.Find("Baksopedia Dialog Panel").GetComponent<RectTransform>().localPosition;
        LeanTween.value(gameObject, (Vector3 val) =>
        {
            dialogPanel.localPosition = val;
        }, originalPos, new Vector3(0, 1503, 0), 0.5f).setEaseInOutBack().setOnComplete(()=>{
            WindowManager.Instance.RemoveWindow(Baksopedia.GetComponent<WindowElement>());
            Baksopedia.SetActive(false);
		});

        // The description image is reset at once, without waiting for the slide-out to end.
        DescriptionImage.sprite = DefaultDescriptionSprite;
    }

    private void ChooseStage(StageData data)
    {
        DataManager.choosenStageData = data;
        SceneLoader.Instance.LoadScene("Gameplay");
    }

    void Update()
    {
    }
}
