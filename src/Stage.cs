/*
 * A stage tile that makes sure the active user has a record for its stageId, creating one with
 * zero score and stars if none exists. It then shows its stars and number, or a blank label and
 * the lock sprite, by comparing stageId with latestUnlockStageID. While the tile is enabled, a
 * login sends its stored high score to the network. A separate method uploads every Stage whose
 * StageData is marked dirty.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
public class Stage : MonoBehaviour
{
    public StageData StageData;
    public bool isLock = true;
   public int stageId;
    public Sprite LockSprite, UnlockSprite;
    public List<GameObject> Stars;
    public Text StageNumText;
    void Start()
    {
        // Adding a missing record here means the lookup below always finds one for this stageId.
        var Found = DataManager.activeUser.stageList.Any(x => x.stageID == stageId);
        if (!Found)
        {
            StageModel newStageModel = new StageModel();
            newStageModel.stageID = stageId;
            newStageModel.highScore = 0;
            newStageModel.starAmount = 0;
            DataManager.activeUser.stageList.Add(newStageModel);
        }
        else
        {
        }
        StageNumText = GetComponentInChildren<Text>();
        StageModel stageModel = DataManager.activeUser.stageList.Select(x => x).Where(x => x.stageID == stageId).FirstOrDefault();
        if (stageId <= DataManager.activeUser.latestUnlockStageID)
        {
            isLock = false;
            // starAmount is used as a count of Stars entries, so it must not exceed Stars.Count.
            for (int i=0; i<stageModel.starAmount; i++)
            {
                Stars[i].SetActive(true);
            }
            // The label is one-based, so stageId 0 shows "1".
            StageNumText.text = (stageId+1).ToString();
        }
        else
        {
            StageNumText.text = string.Empty;
            isLock = true;
        }
        if (isLock)
        {
            GetComponent<SpriteRenderer>().sprite = LockSprite;
        }
        else
        {
            GetComponent<SpriteRenderer>().sprite = UnlockSprite;
        }
    }
    void SyncStage()
    {
        bool Found = DataManager.activeUser.stageList.Any(x => x.stageID == stageId);
        int stageHighscore=DataManager.activeUser.stageList.Select(x => x).Where(x => x.stageID == stageId).FirstOrDefault().highScore;
        // Only a positive high score is sent, so a stage that has never been scored uploads
        // nothing.
        if(Found&&stageHighscore>0)
        NetworkManager.THIS.SetPlayerScore(stageId, stageHighscore);
    }
    void UploadDirtyStage()
    {
        var Stages = FindObjectsOfType<Stage>();
        List<Stage> DirtyStages = Stages.Select(x => x).Where(x => x.StageData.dirty == true).ToList();
        if (DirtyStages.Any())
        {

            // Clearing dirty after each upload means a score is sent once until StageData marks it
            // dirty again.
            for (int i = 0; i < DirtyStages.Count; i++)
            {
                Debug.Log("Dirty");
                NetworkManager.THIS.SetPlayerScore(DirtyStages[i].StageData.stageID, DirtyStages[i].StageData.highScore);
                DirtyStages[i].StageData.dirty = false;
            }
            // The player level is sent only when at least one stage was uploaded.
            NetworkManager.dataManager.SetPlayerLevel(DataManager.activeUser.latestUnlockStageID);
        }
        DirtyStages.Clear();
    }
    private void OnEnable()
    {
        // OnDisable removes this handler, so a disabled tile stops reacting to logins until it is
        // enabled again.
        NetworkManager.OnLoginEvent += SyncStage;
    }
    void OnDisable()
    {
        NetworkManager.OnLoginEvent -= SyncStage;
    }
    void Update()
    {

    }
}
