/*
 * Shows or hides a button and an optional counterpart to match the Facebook login state, checked
 * on enable and on each NetworkManager login or logout event. After login it also fetches the
 * backend game version and shows an update dialog if it differs from Application.version.
 */
using GameSparks.Api.Requests;
using UnityEngine;

public class FBButton : MonoBehaviour
{

    /// <summary>
    /// When true, button shows while logged in and buttonChange while logged out; false swaps them.
    /// </summary>
    public bool showIfLogged = false;
    public GameObject button;
    public GameObject buttonChange;

    void OnEnable()
    {
        if (button == null)
        {
            // With no button set, the component shows or hides its own object; deactivating it
            // runs OnDisable, which removes both handlers.
            button = this.gameObject;
        }
        NetworkManager.OnLoginEvent += Login;
        NetworkManager.OnLogoutEvent += LogOut;
        SwitchButton();
    }

    void OnDisable()
    {
        NetworkManager.OnLoginEvent -= Login;
        NetworkManager.OnLogoutEvent -= LogOut;
    }

    private void SwitchButton()
    {
        if (Facebook.Unity.FB.IsLoggedIn)
        {
            if (buttonChange != null)
            {
                buttonChange.SetActive(!showIfLogged);
            }
            button.SetActive(showIfLogged);
        }
        else
        {
            if (buttonChange != null)
            {
                buttonChange.SetActive(showIfLogged);
            }
            button.SetActive(!showIfLogged);
        }
    }

    void Login()
    {
        SwitchButton();
        new LogEventRequest().SetEventKey("GET_GAMEVER")
            .Send((response) => {
                if (!response.HasErrors)
                {
                    string json = response.ScriptData.JSON;
                    string gameVer = response.ScriptData.GetGSData("gameVersion").GetString("GameVer");
                    // This is a plain string comparison, so any difference, older or newer,
                    // triggers the update message.
                    if (Application.version != gameVer)
                    {
                        ModalPanel.Instance.MessageBox(null, Lean.Localization.LeanLocalization.GetTranslationText("Update Available"), Lean.Localization.LeanLocalization.GetTranslationText("New update available. Please download the latest version."), null, null, null, null, false, "Ok");
                    }
                    else
                    {
                        Debug.Log(gameVer);
                    }
                }
                else
                {
                    Debug.Log("Error load game version" + response.Errors);
                }
                });
    }
    void LogOut()
    {
        SwitchButton();
    }
}
