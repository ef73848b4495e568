using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the round's score and fills the bar towards the stage goal.
/// </summary>
public class ScoreUI : MonoBehaviour
{
    public Text ScoreText;
    public Image GoalFill;

    void Start()
    {
        UpdateScore();
    }

    public void UpdateScore()
    {
        int score = GameController.Instance.score;
        ScoreText.text = score.ToString();
        GoalFill.fillAmount = Mathf.Clamp01((float)score / GameController.Instance.goalScore);
    }
}
