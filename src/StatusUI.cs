/*
 * Shows the active user's coins, energy and gems as text, turns the status bar on and off, and
 * opens or closes the more-lives panel with a menu sound.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The status bar: coins and energy (UpdateStatusR), gems (UpdateStatusGem), and the window that
/// offers more lives when energy runs out.
/// </summary>
public class StatusUI : MonoBehaviour
{
    public GameObject StatusBar;
    public Text CoinText;
    public Text GemText;
    public Text EnergyText;
    public GameObject GetMoreLifePanel;

    void Start()
    {
        // This is assigned in Start, so closing the panel as a window also plays the close sound;
        // the panel must already carry a WindowElement by then, and Boot adds one.
        GetMoreLifePanel.GetComponent<WindowElement>().CloseAction = HideGetMoreLife;
    }

    public void ShowStatus()
    {
        StatusBar.SetActive(true);
        UpdateStatusR();
        UpdateStatusGem();
    }

    public void HideStatus()
    {
        StatusBar.SetActive(false);
    }

    public void UpdateStatusR()
    {
        CoinText.text = DataManager.activeUser.money.ToString();
        EnergyText.text = DataManager.activeUser.energy.ToString();
    }

    public void UpdateStatusGem()
    {
        GemText.text = DataManager.activeUser.premiumMoney.ToString();
    }

    public void ShowGetMoreLife()
    {
        TheSoundManager.Instance.PlaySfx("Menu3A");
        GetMoreLifePanel.SetActive(true);
    }

    public void HideGetMoreLife()
    {
        TheSoundManager.Instance.PlaySfx("Menu3B");
        GetMoreLifePanel.SetActive(false);
    }
}
