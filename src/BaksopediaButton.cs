/*
 * Sets up an unlockable entry button each time it is enabled. While the active user's latest
 * unlocked stage id is below UnlockStageId, the button is disabled and shows the lock icon;
 * otherwise it is enabled with the normal icon. A click shows the description sprite for the
 * current language.
 */
using UnityEngine;
using UnityEngine.UI;
using Lean.Localization;
public class BaksopediaButton : MonoBehaviour
{
    public int UnlockStageId;
    public Sprite IngIcon;
    public Sprite LockIngIcon;
    public Image DescriptionImage;
    public Sprite DescriptionSpriteEng;
    public Sprite DescriptionSpriteInd;
    public Sprite DescriptionSpriteJap;
    private Button _ingButton;
    void OnEnable()
    {
        _ingButton = GetComponent<Button>();
        // Clearing first stops repeated enables from stacking duplicate click handlers.
        _ingButton.onClick.RemoveAllListeners();
        _ingButton.onClick.AddListener(() => ChangeDescription());
        if (DataManager.activeUser.latestUnlockStageID < UnlockStageId)
        {
            _ingButton.interactable = false;
            GetComponent<Image>().sprite = LockIngIcon;
        }
        else
        {
            _ingButton.interactable = true;
            GetComponent<Image>().sprite = IngIcon;
        }
    }

    void ChangeDescription()
    {
        // Any language other than these three leaves the description image unchanged.
        switch (LeanLocalization.CurrentLanguage)
        {
            case "English":
                DescriptionImage.sprite = DescriptionSpriteEng;
                break;
            case "Indonesian":
                DescriptionImage.sprite = DescriptionSpriteInd;
                break;
            case "Japanese":
                DescriptionImage.sprite = DescriptionSpriteJap;
                break;
        }
    }
}
