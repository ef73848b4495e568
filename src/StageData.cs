using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Design-time values of one stage, read when the stage is chosen and played. highScore and dirty
/// live only for the session: dirty marks a best score not yet sent to the server.
/// </summary>
[CreateAssetMenu(fileName = "Stage", menuName = "Data/Stage", order = 1)]
public class StageData : ScriptableObject
{
    public int stageID;
    public int PriceToOpen;
    public bool HardLevel;
    public int goalScore = 1000;
    public int gameDuration = 120;
    public float minCustDuration = 2;
    public float maxCustDuration = 5;
    public int maxAmountGroup = 4;
    public int customerAmount = 10;
    public float undecidePercentage = 25;
    public int maxUndecideBatchCount;
    public float minThinkingTime = 15f;
    public float maxThinkingTime = 30f;
    public float ComboMultiplier = 1;
    public int MinIngredient;
    public List<int> customerUniqueIDList = new List<int>();
    public List<string> ingredientDataList = new List<string>();
    public List<string> backgroundList = new List<string>();
    public bool IceObstacle;
    public float IceSpawnInterval = 10;

    public bool dirty;
    public int highScore;

    /// <summary>
    /// A score above the best so far, here or in the user's record, becomes the best: it is marked
    /// dirty and the user's StageModel takes it with the stars the evaluation gave.
    /// </summary>
    public void UpdateScore(int score)
    {
        StageModel model = DataManager.activeUser.stageList.FirstOrDefault(x => x.stageID == stageID);
        if (score <= Mathf.Max(highScore, model.highScore))
        {
            return;
        }
        highScore = score;
        dirty = true;
        model.highScore = score;
        model.starAmount = Mathf.Max(model.starAmount, Evaluation.Instance.starAmount);
    }
}
