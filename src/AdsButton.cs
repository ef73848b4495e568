/*
 * Adjusts an ad button for premium members each time it starts or is enabled: the button is hidden
 * when no replacement sprite is set, otherwise its image is swapped to SpriteReplacement. Other
 * users see it unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class AdsButton : MonoBehaviour
{
    public Sprite SpriteReplacement;
    public Image adsImage;

    void Start()
    {
        if (DataManager.activeUser.premiumMember)
        {
            if (SpriteReplacement == null)
            {
                gameObject.SetActive(false);
            }
            else
            {
                adsImage.sprite = SpriteReplacement;
            }
        }
    }

    void OnEnable()
    {
        if (DataManager.activeUser.premiumMember)
        {
            if (SpriteReplacement == null)
            {
                gameObject.SetActive(false);
            }
            else
            {
                adsImage.sprite = SpriteReplacement;
            }
        }
    }
}
