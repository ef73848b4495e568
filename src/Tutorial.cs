/*
 * Shows a one-time tutorial and skips it once its code is in the active user's TutorialList. On
 * enable it can start itself after a delay. A State tutorial shows its first panel, freezes game
 * time and steps through panels with NextPanel. A Window tutorial only wires buttons that slide a
 * window in and out. CloseTutorial restores time, hides the tutorial, records its code and saves
 * the user, so later enables skip it. Delays and tweens use unscaled time, so they still run while
 * timeScale is 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Tutorial : MonoBehaviour
{
    public enum TutorialType
    {
        State,
        Window,
        Triggered,
    }
    public List<GameObject> TutorialPanels;
    public GameObject TutorialWindow;
    public string TutorialCode;
    public GameObject NextButton;
    public GameObject BlankScreen;
    public bool IsInTutorial;
    public bool IsDirectlyShow = true;
    public Button OpenButton;
    public Button CloseButton;
    public Text DescriptionText;
    public string Description;
    public Sprite illustrationSprite;
    public Image illustration;
    public float delay = 2f;
    public TutorialType type;
    /// <summary>
    /// Position of the visible panel. It starts at 0 to match TutorialPanels[0], which the State
    /// path shows first.
    /// </summary>
    int index;

    void OnEnable(){
        if(IsDirectlyShow){
            ShowTutorial(delay);
        }
    }

    public void ShowTutorial()
    {
        ShowTutorial(delay);
    }

    public void ShowTutorial(float delayTime)
    {
        bool containsCode = DataManager.activeUser.TutorialList.Any(x => x == TutorialCode);
        Debug.Log(containsCode);
        if (containsCode)
        {
            // A finished State tutorial also hides its own GameObject; other types just return.
            if (type == TutorialType.State)
            {
                gameObject.SetActive(false);
                Debug.Log("Ent");
            }
            return;
        }
        if (BlankScreen != null)
        {
            BlankScreen.SetActive(true);
        }

        // Triggered has no case here, so for it only the blank screen is turned on.
        switch (type)
        {
            case TutorialType.State:
                LeanTween.delayedCall(delayTime, () =>
                {
                    if (BlankScreen != null)
                    {
                        BlankScreen.SetActive(false);
                    }
                    NextButton.SetActive(true);
                    TutorialPanels[0].SetActive(true);
                    // Game time stays frozen until CloseTutorial sets timeScale back to 1.
                    Time.timeScale = 0;
                }).setUseEstimatedTime(true);

                break;

            case TutorialType.Window:
                LeanTween.delayedCall(delayTime, () =>
                {
                    // A Window tutorial does not open itself. It only wires the buttons, and the
                    // illustration sprite is read from localization under TutorialCode. Listeners
                    // from an earlier enable are taken off first.
                    OpenButton.onClick.RemoveListener(OpenTutorialWindow);
                    OpenButton.onClick.AddListener(OpenTutorialWindow);
                    OpenButton.onClick.AddListener(() =>
                    {
                        illustration.sprite = Lean.Localization.LeanLocalization.GetTranslationObject(TutorialCode) as Sprite;
                    });
                    CloseButton.onClick.RemoveListener(CloseTutorial);
                    CloseButton.onClick.AddListener(CloseTutorial);
                    NextButton.GetComponent<Button>().onClick.RemoveListener(NextPanel);
                    NextButton.GetComponent<Button>().onClick.AddListener(NextPanel);
                }).setUseEstimatedTime(true);
                break;
        }
    }

    public void NextPanel()
    {
        // Example with three panels: index 0→1 shows panel 1, 1→2 shows panel 2, and 2→3 passes
        // the end and closes the tutorial.
        index++;
        if (index < TutorialPanels.Count)
        {
            TutorialPanels[index - 1].SetActive(false);
            TutorialPanels[index].SetActive(true);
        }
        else
        {
            CloseTutorial();
        }
    }

    public void OpenTutorialWindow()
    {
        TheSoundManager.Instance.PlaySfx("Menu3A");
        TutorialWindow.SetActive(true);
        // Closing the window through its WindowElement runs CloseTutorial, so the code is still
        // recorded and saved.
        TutorialWindow.GetComponent<WindowElement>().CloseAction = () =>
        {
            CloseTutorial();
        };
        Vector3 local = TutorialWindow.GetComponent<RectTransform>().localPosition;
        // Slides the window from where it sits to the parent's origin over 0.5 s with a back ease.
        LeanTween.value(gameObject, (Vector3 val) =>
        {
            TutorialWindow.GetComponent<RectTransform>().localPosition = val;
        }, local, new Vector3(0, 0, 0), 0.5f).setEaseInOutBack().setUseEstimatedTime(true);
    }

    public void CloseTutorial()
    {
        // Undoes the State path's freeze, and runs for every type.
        Time.timeScale = 1;
        switch (type)
        {
            case TutorialType.State:
                gameObject.SetActive(false);
                break;

            case TutorialType.Window:
                TheSoundManager.Instance.PlaySfx("Menu3B");
                Vector3 local = TutorialWindow.GetComponent<RectTransform>().localPosition;
                try
                {
                    // Slides the window up to y 1520, and only when that finishes hides it and
                    // removes it from WindowManager.
                    LeanTween.value(gameObject, (Vector3 val) =>
                {
                    TutorialWindow.GetComponent<RectTransform>().localPosition = val;
                }, local, new Vector3(0, 1520, 0), 0.5f).setEaseInOutBack().setUseEstimatedTime(true).setOnComplete(() =>
                {
                    TutorialWindow.SetActive(false);
                    WindowManager.Instance.RemoveWindow(TutorialWindow.GetComponent<WindowElement>());
                });
                }
                catch (Exception ex)
                {
                    Debug.Log(ex);
                }
                break;
        }
        

        // Contains keeps the code from being added twice when the tutorial is closed more than
        // once.
        if (!DataManager.activeUser.TutorialList.Contains(TutorialCode))
        {
            DataManager.activeUser.TutorialList.Add(TutorialCode);
        }
        DataManager.Instance.SaveUser();
    }
}
