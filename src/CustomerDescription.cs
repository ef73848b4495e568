/*
 * Shows a stage description panel for this sprite. Start picks the locked or unlocked sprite and
 * button state by comparing the user's latest unlocked stage with UnlockedStageId. It opens the
 * panel automatically when this is the newest unlocked stage and the player's position is still
 * behind it. While the panel is open, Update closes it once the UI selection is anything but this
 * object's button, except during the first 15 seconds after an automatic show.
 */
using Lean.Localization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CustomerDescription : MonoBehaviour {
    public GameObject DescriptionPanel;
    public Sprite LockedSprite;
    public Sprite UnlockedSprite;
    public int UnlockedStageId;

    private bool _isShowing;
    /// <summary>
    /// Set for 15 s after the automatic show in Start, so Update leaves the panel open during that
    /// time.
    /// </summary>
    private bool _firstShown;
    private Button _button;

    // Use this for initialization
    void Start () {
        _button = GetComponentInChildren<Button>();
        if (DataManager.activeUser.latestUnlockStageID < UnlockedStageId)
        {
            GetComponent<SpriteRenderer>().sprite = LockedSprite;
            _button.interactable = false;
        }
        else
        {
            GetComponent<SpriteRenderer>().sprite = UnlockedSprite;
            _button.interactable = true;
        }
        int latestPlayerLevel = DataManager.activeUser.latestPlayerPosStageID;
        int latestUnlockStage = DataManager.activeUser.latestUnlockStageID;
        int finalStage = DataManager.activeUser.finalStageID;
        // Example: player position stage 4, latest unlock 5, UnlockedStageId 5, so the panel opens
        // automatically.
        if (latestPlayerLevel < latestUnlockStage && UnlockedStageId == latestUnlockStage)
        {
            ShowDescription();
            _firstShown = true;
            LeanTween.delayedCall(15f, () => _firstShown = false);
        }
    }

    void Update()
    {
        if(_isShowing && !_firstShown)
        {
            // True whenever the current selection is not the button, including when nothing is
            // selected.
            if((EventSystem.current.currentSelectedGameObject != null && EventSystem.current.currentSelectedGameObject != _button.gameObject) || (EventSystem.current.currentSelectedGameObject == null))
            {
                // Cleared at once so the close tween starts only once.
                _isShowing = false;
                CloseDescription();
            }
        }
    }

    /// <summary>
    /// _isShowing becomes true only after the 0.4 s scale-up finishes, so Update cannot close the
    /// panel mid-animation.
    /// </summary>
    public void ShowDescription()
    {
        LeanTween.value(this.gameObject, (Vector3 val) => {
            DescriptionPanel.GetComponent<RectTransform>().localScale = val;
        }, new Vector3(0, 0, 0), new Vector3(1, 1, 1), 0.4f).setEaseInOutBack().setOnComplete(() => _isShowing = true);
    }

    void CloseDescription()
    {
        LeanTween.value(this.gameObject, (Vector3 val) => {
            DescriptionPanel.GetComponent<RectTransform>().localScale = val;
        }, new Vector3(1, 1, 1), new Vector3(0, 0, 0), 0.4f).setEaseInOutBack().setOnComplete(() => _isShowing = false);
    }
}
