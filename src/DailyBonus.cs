/*
 * Sets up the daily bonus buttons and the panel that holds them. Start enables only the button
 * whose index equals the user's lastBonusTaken, and only if today's bonus has not been taken.
 * Clicking it shows a rewarded ad; its callback grants BonusGem premium currency, records today,
 * advances the index and disables the button. ShowDailyBonus and HideDailyBonus slide the inner
 * dialog panel in and out. Hiding is refused while the panel's FortuneWheelManager reports
 * IsStarted.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;
using Lean.Localization;

public class DailyBonus : MonoBehaviour {

    public GameObject DailyBonusPanel;
    public List<Button> BonusButtons;
    public int BonusGem = 1;
	// Use this for initialization
	void Start () {
        // Routes the window element's close action through HideDailyBonus, so the wheel check also
        // applies there.
        DailyBonusPanel.GetComponent<WindowElement>().CloseAction = new UnityAction(() => HideDailyBonus());
        for (int i = 0; i < BonusButtons.Count; i++)
        {
            if (DataManager.activeUser.lastBonusTaken == i && DataManager.activeUser.lastBonusTakenDate != DateTime.Today)
            {
                BonusButtons[i].interactable = true;
                // Copied to a local so the lambda captures this button; a for loop shares a single
                // i, so capturing i would see its final value.
                Button bonusButton = BonusButtons[i];
                UnityAction action = new UnityAction(() =>
                {
                    AdsManager.Instance.ShowRewardedAd(new Action(() =>
                    {
                        DataManager.activeUser.premiumMoney += BonusGem;
                        StatusManager.Instance.statusUI.UpdateStatusGem();
                        DataManager.activeUser.lastBonusTakenDate = DateTime.Today;
                        // The index wraps from 7 back to 0, so the values 0 through 7 are used.
                        DataManager.activeUser.lastBonusTaken++;
                        if (DataManager.activeUser.lastBonusTaken > 7)
                        {
                            DataManager.activeUser.lastBonusTaken = 0;
                        }
                        ModalPanel.Instance.MessageBox(null, LeanLocalization.GetTranslationText("Congratulation") , LeanLocalization.GetTranslationText("You got daily bonus!"));
                        bonusButton.interactable = false;
                    }));
                });
                BonusButtons[i].onClick.AddListener(action);
                
            }
            else
            {
                BonusButtons[i].interactable = false;
            }
        }

    }
    public void ShowDailyBonus()
    {
        TheSoundManager.Instance.PlaySfx("Menu3A");
        DailyBonusPanel.SetActive(true);
        GameObject dailyPanel = DailyBonusPanel.transform.Find("Fortune Dialog Panel").gameObject;
        // Tweens from the dialog's current position to the local origin over 0.5 s.
        Vector3 sourcePos = dailyPanel.GetComponent<RectTransform>().localPosition;
        LeanTween.value(this.gameObject, (Vector3 val) => {
            dailyPanel.GetComponent<RectTransform>().localPosition = val;
        }, sourcePos, new Vector3(0f,0f,0f), 0.5f).setEaseInOutBack();
    }
    public void HideDailyBonus()
    {
        GameObject dailyPanel = DailyBonusPanel.transform.Find("Fortune Dialog Panel").gameObject;
        // While the wheel is running, the window is registered with WindowManager again and the
        // panel stays open.
        if (dailyPanel.GetComponent<FortuneWheelManager>().IsStarted)
        {
            WindowManager.Instance.AddWindow(DailyBonusPanel.GetComponent<WindowElement>());
            return;
        }
        TheSoundManager.Instance.PlaySfx("Menu3B");
        Vector3 sourcePos = dailyPanel.GetComponent<RectTransform>().localPosition;
        LeanTween.value(this.gameObject, (Vector3 val) => {
            dailyPanel.GetComponent<RectTransform>().localPosition = val;
        }, sourcePos, new Vector3(0, 1503f, 0), 0.5f).setEaseInOutBack().setOnComplete(
            () => 
            { 
                // Deactivation and removal from WindowManager wait until the slide-out tween
                // completes.
                DailyBonusPanel.SetActive(false); 
                WindowManager.Instance.RemoveWindow(DailyBonusPanel.GetComponent<WindowElement>());
            });
    }
}
