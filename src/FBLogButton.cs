using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;
using Lean.Localization;
using System.Linq;

public class FBLogButton : MonoBehaviour {

    public void Login()
	{
        // SyncLevel unsubscribes itself at the end, so it handles only the next login event; a
        // login that never came leaves it subscribed, so it is taken off before adding it again.
        NetworkManager.OnLoginEvent -= SyncLevel;
        NetworkManager.OnLoginEvent += SyncLevel;
		FacebookManager.THIS.CallFBLogin();
	}

    void SyncLevel()
    {
        NetworkManager.dataManager.SetPlayerLevel(DataManager.activeUser.latestUnlockStageID);

        // Only stages loaded in the scene are checked for offline scores.
        Stage[] allStage = GameObject.FindObjectsOfType<Stage>();

        var dirtyStage = allStage
                .Select(x => x)
                .Where(x => x.StageData.dirty == true)
                .ToList();
        if (dirtyStage.Any())
        {
            for (int i = 0; i < dirtyStage.Count; i++)
            {
                NetworkManager.THIS.SetPlayerScore(dirtyStage[i].StageData.stageID, dirtyStage[i].StageData.highScore);
                // Cleared after sending so the score is not uploaded again.
                dirtyStage[i].StageData.dirty = false;
            }
            NetworkManager.dataManager.SetPlayerLevel(DataManager.activeUser.latestUnlockStageID);
        }
        dirtyStage.Clear();

        NetworkManager.OnLoginEvent -= SyncLevel;
    }

    public void Logout()
	{
		FacebookManager.THIS.CallFBLogout ();
	}
}
