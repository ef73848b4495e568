/*
 * Runs the end-of-stage screen. It turns the score against the goal into zero to three stars,
 * plays the popup and star animations, and records a win locally and online. On a loss it offers a
 * continue, paid for with a rewarded ad or with gems. Awake must run before EvaluateStage, because
 * it caches the panel buttons that the popup later enables and looks up by name. _score carries
 * the score from EvaluateStage to UploadScore, which may run later on login. ContinueWithAds
 * limits free continues through the PlayerPrefs keys FreeTurnCount and LastFreeTurnTimeTicks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lean.Localization;
using UnityEngine;
using UnityEngine.UI;

public class Evaluation : MonoBehaviour {
	/// <summary>
	/// Set by the first Evaluation to wake; any later one destroys its own GameObject.
	/// </summary>
	public static Evaluation Instance = null;
    public GameObject Star;
	public GameObject EvaluationPanel;

    public Text ScoreText;
	public Text EvaluationText;

    /// <summary>
    /// EvaluateStage overwrites this with 0 to 3, and it also sets how many times the star
    /// animation repeats.
    /// </summary>
    public int starAmount = 3;
	public List<GameObject> StarList = new List<GameObject>();
	public Button ContinueButton;
	public Button ContinueAdsButton;
	public Button ContinueGemButton;
	/// <summary>
	/// Every Button under EvaluationPanel, gathered in Awake; Retry and Share are found in it by
	/// GameObject name.
	/// </summary>
	private Button[] buttons;

	public GameObject ContinuePanel;
	public GameObject BlankPanel;
	
	// id for delayed call
	int? waitFreeAdId = null;
	/// <summary>
	/// Kept for UploadScore, which can run after EvaluateStage has returned, when a login
	/// completes.
	/// </summary>
	private int _score = 0;

	void Awake() {
		//Check if instance already exists
		if (Instance == null)
			//if not, set instance to this
			Instance = this;
		//If instance already exists and it's not this:
		else if (Instance != this)
			//Then destroy this. This enforces our singleton pattern, meaning there can only ever be one instance of an Evaluation.
			Destroy(gameObject);
        
		// The buttons stay disabled until the leaderboard popup tween completes in EvaluateStage,
		// so they can't be pressed mid-animation.
		buttons = EvaluationPanel.GetComponentsInChildren<Button>();
        foreach (Button button in buttons) {
            button.interactable = false;
        }

        // Closing the continue window through its WindowElement runs the slide-out, which also
        // deactivates the window and unregisters it.
        ContinuePanel.GetComponent<WindowElement>().CloseAction = () => {
			HideContinuePanel();
        };
    }
    
    void Start() {
        
    }

    // Update is called once per frame
    void Update() {
        
    }

	public void EvaluateStage(int score, int goalScore) {
		_score = score;

        EvaluationPanel.SetActive(true);

        //query ads banner 
        AdsManager.Instance.ShowBannerAd();
        
        GameManager.gameState = GameManager.GameState.END;
        TheSoundManager.Instance.StopAllMusic();
        TheSoundManager.Instance.StopAllVoice();
        StatusManager.Instance.statusUI.ShowStatus();

        //Popup animation
        LeanTween.value(this.gameObject, val => { EvaluationPanel.transform.Find("Evaluation Dialog Panel").GetComponent<RectTransform>().localRotation = Quaternion.Euler(val); }, new Vector3(0, 0, 360), new Vector3(0, 0, 0), 0.5f);
        // Each of the three tweens lasts 0.5 s; only the last one's completion re-enables the
        // buttons.
        LeanTween.value(this.gameObject, val => { EvaluationPanel.transform.Find("Evaluation Dialog Panel").GetComponent<RectTransform>().localScale = val; }, new Vector3(0.5f, 0.5f, 0.5f), new Vector3(1, 1, 1), 0.5f);
        LeanTween.value(this.gameObject, val => { EvaluationPanel.transform.Find("Leaderboard Dialog Panel").GetComponent<RectTransform>().localScale = val; }, new Vector3(0.5f, 0.5f, 0.5f), new Vector3(1, 1, 1), 0.5f).setOnComplete(() => {
			// Enable buttons
			foreach (Button button in buttons) {
				button.interactable = true;
			}
		});


        //Calculate user stat
        bool isWin = false;

		// Float division, so a goalScore of 0 yields infinity or NaN rather than throwing. With
		// goal 100: score 80 gives 0.8 and 2 stars, 60 gives 1 star, and exactly 55 gives 0.55,
		// which is not above 0.55, so 0 stars and a loss.
		float percentage = (float) score / (float) goalScore;
		if (score >= goalScore)
        {
			//perfect
            starAmount = 3;
        }
		else if (percentage > 0.75f)
		{
			//good
            starAmount = 2;
        }
		else if (percentage > 0.55f)
		{
			//medium
            starAmount = 1;
        }
		else
		{
			//bad
            starAmount = 0;
        }

        //check win or lose
        if (starAmount > 0)
        {
            isWin = true;
            EvaluationText.text = "Level Cleared";
        }
        else
        {
            isWin = false;
            EvaluationText.text = "Level Failed";
        }
        
        ScoreText.text = "Score : " + score.ToString();

        if (starAmount > 0)
        {
            int i = 0;
            // The delayed call repeats starAmount times; the captured counter i advances each
            // time, so repetition k lands on StarList[k]. StarList needs at least starAmount
            // entries.
            LeanTween.delayedCall(0.5f, () => {

                //play star sound
                TheSoundManager.Instance.PlaySfx("Item3A");
                // The pooled star is spawned at the template's pose, moved under the target's
                // parent and given its offsets so it covers the target, then shrinks from 4x to
                // 1x.
                var star = Lean.Pool.LeanPool.Spawn(Star, Star.transform.position, Star.transform.rotation);
                
                RectTransform targetStar = StarList [i].GetComponent<RectTransform>();
                star.transform.SetParent(StarList [i].transform.parent);
                star.transform.localScale = new Vector3(4, 4, 4);
                
                star.GetComponent<RectTransform>().offsetMin = new Vector2(targetStar.offsetMin.x, targetStar.offsetMin.y);
                star.GetComponent<RectTransform>().offsetMax = new Vector2(targetStar.offsetMax.x, targetStar.offsetMax.y);

                LeanTween.value(this.gameObject, val => { star.GetComponent<RectTransform>().localScale = val; }, new Vector3(4, 4, 4), new Vector3(1, 1, 1), 0.5f);

                i++;

            }).setRepeat(starAmount);
        }

		var stageId = DataManager.choosenStageData.stageID;

		if (isWin)
        {
            //play win sound
            TheSoundManager.Instance.PlayVoice("BGM - Win");

			//Update DB
			if (NetworkManager.THIS.IsLoggedIn) {
				NetworkManager.THIS.SetPlayerScore(stageId, score);
			} else {
				NetworkManager.OnLoginEvent += UploadScore;
			}
			
            //update money
            DataManager.activeUser.money += score;
            // The win adds the whole score to money before the status display refreshes.
            StatusManager.Instance.statusUI.UpdateStatusR();

            //save score
			DataManager.choosenStageData.UpdateScore(score);

			//set retry button
			ContinueButton.gameObject.SetActive(false);
			// FirstOrDefault gives null when no button has this name.
			Button retryBtn = buttons.Select(x => x).Where(x => x.name == "Retry Button").FirstOrDefault();
			retryBtn.gameObject.SetActive(false);
			//show share button
            Button shareBtn = buttons.Select(x => x).Where(x => x.name == "Share Button").FirstOrDefault();
			shareBtn.gameObject.SetActive(true);
			
			var stageIdTemp = DataManager.choosenStageData.stageID;
			
			// The next stage unlocks only when the cleared stage is the latest unlocked one and
			// not the final one. With latest 4, final 10, clearing 4 sets 5; replaying 3 changes
			// nothing.
			if (DataManager.activeUser.latestUnlockStageID == stageIdTemp && stageIdTemp < DataManager.activeUser.finalStageID)
			{
				DataManager.activeUser.latestUnlockStageID = stageIdTemp + 1;
				NetworkManager.dataManager.SetPlayerLevel(DataManager.activeUser.latestUnlockStageID);
			} 
			
			DataManager.Instance.SaveUser();
        }
        else
        {
            //play lose sound
			TheSoundManager.Instance.PlayVoice("BGM - Lose");
            //hide share button
            Button shareBtn = buttons.Select(x => x).Where(x => x.name == "Share Button").FirstOrDefault();
			shareBtn.gameObject.SetActive(false);

			// A continue is offered only while retryCount is below 1.
			if (GameController.Instance.retryCount < 1)
            {
				ContinueButton.gameObject.SetActive(true);
            }
            else
            {
				ContinueButton.gameObject.SetActive(false);
            }
		}
    }

	private void UploadScore() {
		var stageId = DataManager.choosenStageData.stageID;
		// Also pushes the unlocked level, since the online write in EvaluateStage needs a login.
		NetworkManager.dataManager.SetPlayerLevel(DataManager.activeUser.latestUnlockStageID);
		NetworkManager.THIS.SetPlayerScore(stageId, _score);
		NetworkManager.OnLoginEvent -= UploadScore;
	}
	
	public void ShowContinuePanel() {
		ContinuePanel.SetActive(true);

		GameObject continueDialog = ContinuePanel.transform.Find("Continue Dialog Panel").gameObject;
        Vector3 startPosition = continueDialog.GetComponent<RectTransform>().localPosition;
        LeanTween.value(this.gameObject, val => { continueDialog.GetComponent<RectTransform>().localPosition = val; }, startPosition, new Vector3(0, 0, 0), 0.5f).setEaseInOutBack().setUseEstimatedTime(true);
	}

    public void HideContinuePanel() {
        GameObject continueDialog = ContinuePanel.transform.Find("Continue Dialog Panel").gameObject;
        Vector3 startPosition = continueDialog.GetComponent<RectTransform>().localPosition;
        LeanTween.value(this.gameObject, val => { continueDialog.GetComponent<RectTransform>().localPosition = val; }, startPosition, new Vector3(0, 1433, 0), 0.5f).setEaseInOutBack().setUseEstimatedTime(true).setOnComplete(() => {
			ContinuePanel.SetActive(false);
            WindowManager.Instance.RemoveWindow(ContinuePanel.GetComponent<WindowElement>());
        });
    }

	public void ContinueWithAds() {
		// FreeTurnCount counts rewarded continues. Above 1, a two-hour cooldown from
		// LastFreeTurnTimeTicks applies; a missing timestamp defaults to now, so the full two
		// hours remain.
		int freeCount = PlayerPrefs.GetInt("FreeTurnCount", 0);
		if (freeCount > 1) {
			DateTime dateTime = new DateTime(Convert.ToInt64(PlayerPrefs.GetString("LastFreeTurnTimeTicks", DateTime.Now.Ticks.ToString()))).AddHours(
				2).AddMinutes(
				0).AddSeconds(
				0);
			int hours = (dateTime -
						DateTime.Now).Hours;
			int minutes = (dateTime -
					DateTime.Now).Minutes;
			int seconds = (dateTime -
					DateTime.Now).Seconds;

			int totalSecs = (int)(dateTime - DateTime.Now).TotalSeconds;

			int waitingMins = Mathf.CeilToInt((float)(dateTime - DateTime.Now).TotalMinutes);

			// Any positive part of the remaining time blocks the ad. For a last ad at 10:00 and
			// now 11:15, 45 minutes remain, waitingMins is 45, and the call returns after the
			// message. After 12:00 the count resets to 0 and the ad runs.
			if (hours > 0 || minutes > 0 || seconds > 0) {
				if (waitFreeAdId == null) {
					waitFreeAdId = LeanTween.delayedCall(totalSecs, () => {
						PlayerPrefs.SetInt("FreeTurnCount", freeCount);
					}).id;
				}
				
				ModalPanel.Instance.MessageBox(null ,
					LeanLocalization.GetTranslationText("Please Wait"),
					LeanLocalization.GetTranslationText("Your next free bonus is in : ") + "\n" +
					waitingMins + " " + LeanLocalization
						.GetTranslationText(
							"minute(s)"));
        
				return;
			}

			freeCount = 0;
			PlayerPrefs.SetInt("FreeTurnCount", freeCount);
		}

		TheSoundManager.Instance.StopAllVoice();

		HideContinuePanel();
		StatusManager.Instance.statusUI.HideStatus();

        EvaluationPanel.SetActive(false);

        // The arguments are the callbacks for completed, skipped and failed ads. Skipped and
        // failed restore the panels hidden above and show a message.
        AdsManager.Instance.ShowRewardedAd(() => {
            int currentFreeCount = PlayerPrefs.GetInt("FreeTurnCount", 0);
            currentFreeCount++;
            PlayerPrefs.SetInt("FreeTurnCount", currentFreeCount);
            // At 0 to 1 no timestamp is stored; at 1 to 2 one is, so the next call sees a count
            // above 1 and applies the cooldown.
            if (currentFreeCount > 1) {
                PlayerPrefs.SetString("LastFreeTurnTimeTicks", DateTime.Now.Ticks.ToString());
            }
			
			GameManager.gameState = GameManager.GameState.GAMEPLAY;
			GameController.Instance.PauseGameConfirmation("Continue");
        }, () => { 
			ShowContinuePanel();
			StatusManager.Instance.statusUI.ShowStatus();
			EvaluationPanel.SetActive(true);
			ModalPanel.Instance.MessageBox(null , LeanLocalization.GetTranslationText("Video Skipped"), LeanLocalization.GetTranslationText("You have to watch to continue"));
		}, () =>
		{
			ShowContinuePanel();
			StatusManager.Instance.statusUI.ShowStatus();
			EvaluationPanel.SetActive(true);
			ModalPanel.Instance.MessageBox(null , LeanLocalization.GetTranslationText("Error"), LeanLocalization.GetTranslationText("Video can not be loaded. Please try again later."));
		});
	}

	/// <summary>
	/// A continue costs 2 gems; with fewer, the shop opens and nothing else changes. Otherwise it
	/// hides the same panels as the ad path, without an ad.
	/// </summary>
	public void ContinueWithGems() {
		int gemAmount = DataManager.activeUser.premiumMoney;
		if (gemAmount < 2) {
			ShopManager.Instance.ShowShop();
		} else {
			TheSoundManager.Instance.StopAllVoice();

			GameManager.gameState = GameManager.GameState.GAMEPLAY;

			DataManager.activeUser.premiumMoney -= 2;
			StatusManager.Instance.statusUI.UpdateStatusGem();
			StatusManager.Instance.statusUI.HideStatus();

			HideContinuePanel();

			EvaluationPanel.SetActive(false);

			GameController.Instance.PauseGameConfirmation("Continue");
		}
	}

	private void OnDisable() {
		// Exceptions are logged so teardown still finishes; removing a handler that was never
		// added is harmless for a C# event.
		try {
			if (waitFreeAdId != null)
			{
				LeanTween.cancel((int)waitFreeAdId);
			}

			NetworkManager.OnLoginEvent -= UploadScore;
		} catch (Exception e) {
			Debug.Log(e);
		}
	}
}
