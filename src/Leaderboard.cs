/*
 * Opens the login panel whenever the leaderboard is enabled. If the user is already logged in it
 * shows the leaderboard at once; otherwise it waits for the login event, shows it half a second
 * later and unsubscribes. OnDisable also removes the handler.
 */
using UnityEngine;
using UnityEngine.UI;

public class Leaderboard : MonoBehaviour
{
    public GameObject LoginPanel;
    private void OnEnable()
    {

        LoginPanel.SetActive(true);
        

        if (!NetworkManager.THIS.IsLoggedIn)
        {
            NetworkManager.OnLoginEvent += ShowLeaderboard;
        }
        else
        {
            NetworkManager.THIS.ShowLeaderBoard();

        }
    }
    void ShowLeaderboard()
    {
        LeanTween.delayedCall(0.5f, () =>
        {
            NetworkManager.THIS.ShowLeaderBoard();
            NetworkManager.OnLoginEvent -= ShowLeaderboard;
        });
    }
    private void OnDisable()
    {
        try
        {
            NetworkManager.OnLoginEvent -= ShowLeaderboard;
        }
        catch (System.Exception ex)
        {
            Debug.Log(ex);
        }
       
    }
}
