/*
 * Slides a panel's first child to the centre when the panel is enabled, and on close slides it to
 * local y 1433.8 and then deactivates the panel. While enabled, the panel also closes on network
 * login or logout. A linked window's close action is routed here, and that window is removed from
 * the window manager once the slide ends.
 */
using UnityEngine;
using UnityEngine.Events;

public class PanelToFront : MonoBehaviour
{
    private bool isShowing = false;
    public WindowElement window;

    private void OnEnable()
    {
        if(window != null)
        {
            window.CloseAction = () => {CloseWindow();};
        }
        TheSoundManager.Instance.PlaySfx("Menu3A");
        // As last sibling, the panel draws over its siblings.
        transform.SetAsLastSibling();
        Vector3 fromPos = transform.GetChild(0).GetComponent<RectTransform>().localPosition;
        // Estimated time drives the tween from real time, so the slide also runs while the game's
        // time scale is zero.
        LeanTween.value(gameObject, val => transform.GetChild(0).GetComponent<RectTransform>().localPosition = val, fromPos , new Vector3(0,0,0), 0.5f).setEaseInOutBack().setUseEstimatedTime(true);
        isShowing = true;
        NetworkManager.OnLoginEvent += CloseWindow;
        NetworkManager.OnLogoutEvent += CloseWindow;
    }

    public void CloseWindow()
    {
        TheSoundManager.Instance.PlaySfx("Menu3B");
        Vector3 fromPos = transform.GetChild(0).GetComponent<RectTransform>().localPosition;
        LeanTween.value(gameObject, val => transform.GetChild(0).GetComponent<RectTransform>().localPosition = val, fromPos , new Vector3(0,1433.8f,0), 0.5f).setEaseInOutBack().setUseEstimatedTime(true).setOnComplete(()=>
        {
            isShowing = false;
            gameObject.SetActive(false);
            if(window != null)
            {
                WindowManager.Instance.RemoveWindow(window);
            }
        });
    }

    private void OnDisable()
    {
        NetworkManager.OnLoginEvent -= CloseWindow;
        NetworkManager.OnLogoutEvent -= CloseWindow;
    }
    // Update is called once per frame
    void Update()
    {
        
    }
}
