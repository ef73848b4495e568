using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
/// <summary>
/// Single pop-up dialog shared by every scene through Instance; a second copy removes itself on
/// Awake.
/// </summary>
public class ModalPanel : MonoBehaviour
{
    //The first thing we check on awake is if the instance is set and if not we assign it.
    public static ModalPanel Instance;
    //The Text component for the title of the box
    public Text Title;
    //The Text component for the question of the box
    public Text Question;
    //The three button
    public Button Button1, Button2, Button3;
    //If the choice box has icon or not
    public Image IconImage;
    //The panel that carries the component
    public GameObject ModalPanelObject;
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else if (Instance != this)
        {
            //If its not set to this destroy this gameobject that carrys this component and its root
            Destroy(gameObject);
            // A duplicate destroys its whole root hierarchy as well, so only one dialog tree is
            // left.
            Destroy(ModalPanelObject.transform.root.gameObject);
        }
        //DontDestroyOnLoad on the root gameobject so we can use the choice box from any scene
        DontDestroyOnLoad(ModalPanelObject.transform.root);
        // Only the surviving instance routes the window's close action to ClosePanel, so that path
        // also plays the closing animation.
        if (Instance == this)
        {
            WindowElement window = ModalPanelObject.GetComponent<WindowElement>();
            window.CloseAction = delegate { ClosePanel(); };
        }
    }

    /// <summary>
    /// MessageType is "YesNoCancel", "YesNo" or "Ok"; left out, it is "YesNo" when a Yes action is
    /// given and "Ok" otherwise. Any other value leaves the buttons as the previous call set them.
    /// IconPic is shown only when IconActive is true.
    /// </summary>
    public void MessageBox(Sprite IconPic,string Title, string Question,
        UnityAction YesEvent = null, UnityAction NoEvent = null, UnityAction CancelEvent = null,
        UnityAction OkEvent = null, bool IconActive = false, string MessageType = null)
    {
        MessageType = MessageType ?? (YesEvent == null ? "Ok" : "YesNo");
        ModalPanelObject.SetActive(true);
        TheSoundManager.Instance.PlaySfx("Menu3A");
        // Grows the first child from 0 to 1 over 0.3 seconds. Estimated time keeps it animating
        // even when Time.timeScale is 0.
        LeanTween.value(gameObject, val => ModalPanelObject.transform.GetChild(0).GetComponent<RectTransform>().localScale = val, new Vector3(0.0f, 0.0f, 0.0f), new Vector3(1.0f, 1.0f, 1.0f), 0.3f).setEaseInOutBack().setUseEstimatedTime(true);
        // Missing callbacks become empty delegates, so each button still closes the panel.
        YesEvent = YesEvent ?? delegate { };
        NoEvent = NoEvent ?? delegate { };
        CancelEvent = CancelEvent ?? delegate { };
        OkEvent = OkEvent ?? delegate { };
        if (MessageType == "YesNoCancel")
        {
            // Listeners are cleared first so callbacks from an earlier dialog never fire again.
            // The caller's action is added before ClosePanel, so it runs first.
            Button1.onClick.RemoveAllListeners();
            Button1.onClick.AddListener(YesEvent);
            Button1.onClick.AddListener(ClosePanel);
            Button1.GetComponentInChildren<Text>().text = Lean.Localization.LeanLocalization.GetTranslationText("Yes");

            Button2.onClick.RemoveAllListeners();
            Button2.onClick.AddListener(NoEvent);
            Button2.onClick.AddListener(ClosePanel);
            Button2.GetComponentInChildren<Text>(true).text = Lean.Localization.LeanLocalization.GetTranslationText("No");

            Button3.onClick.RemoveAllListeners();
            Button3.onClick.AddListener(CancelEvent);
            Button3.onClick.AddListener(ClosePanel);
            Button3.GetComponentInChildren<Text>(true).text = Lean.Localization.LeanLocalization.GetTranslationText("Cancel");

            Button1.gameObject.SetActive(true);
            Button2.gameObject.SetActive(true);
            Button3.gameObject.SetActive(true);
        }
        if (MessageType == "YesNo")
        {
            Button1.onClick.RemoveAllListeners();
            Button1.onClick.AddListener(YesEvent);
            Button1.onClick.AddListener(ClosePanel);
            Button1.GetComponentInChildren<Text>().text = Lean.Localization.LeanLocalization.GetTranslationText("Yes");

            Button2.onClick.RemoveAllListeners();
            // In this mode No sits on Button3. Button2 is cleared and hidden.
            Button3.onClick.RemoveAllListeners();
            Button3.onClick.AddListener(NoEvent);
            Button3.onClick.AddListener(ClosePanel);
            Button3.GetComponentInChildren<Text>(true).text = Lean.Localization.LeanLocalization.GetTranslationText("No");

            Button1.gameObject.SetActive(true);
            Button2.gameObject.SetActive(false);
            Button3.gameObject.SetActive(true);
        }
        if (MessageType == "Ok")
        {
            Button1.onClick.RemoveAllListeners();
            Button1.onClick.AddListener(OkEvent);
            Button1.onClick.AddListener(ClosePanel);
            Button1.GetComponentInChildren<Text>().text = Lean.Localization.LeanLocalization.GetTranslationText("Ok");
            Button2.onClick.RemoveAllListeners();
            Button3.onClick.RemoveAllListeners();

            Button1.gameObject.SetActive(true);
            Button2.gameObject.SetActive(false);
            Button3.gameObject.SetActive(false);
        }
        this.Title.text = Title;
        this.Question.text = Question;
        if (IconActive == true)
        {
            IconImage.gameObject.SetActive(true);
            IconImage.sprite = IconPic;
        }
        else
        {
            IconImage.gameObject.SetActive(false);
        }
    }
    void ClosePanel()
    {
        TheSoundManager.Instance.PlaySfx("Menu3B");

        // The panel is deactivated and removed from WindowManager only after the shrink finishes,
        // so the animation stays visible.
        LeanTween.value(gameObject, val => ModalPanelObject.transform.GetChild(0).GetComponent<RectTransform>().localScale = val, new Vector3(1.0f, 1.0f, 1.0f), new Vector3(0.0f, 0.0f, 0.0f), 0.3f).setEaseInOutBack().setUseEstimatedTime(true).setOnComplete(() =>
        {
            ModalPanelObject.SetActive(false);

            WindowElement window = ModalPanelObject.GetComponent<WindowElement>();
            WindowManager.Instance.RemoveWindow(window);
        }); //Deactevtaing the ModalPanelObject to close it
    }
}
