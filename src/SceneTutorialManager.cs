using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// One per scene: finds the scene's tutorials by code, inactive ones too.
/// </summary>
public class SceneTutorialManager : MonoBehaviour
{
    public static SceneTutorialManager Instance = null;

    void Awake()
    {
        Instance = this;
    }

    public Tutorial GetTutorial(string code)
    {
        return SceneManager.GetActiveScene().GetRootGameObjects()
            .SelectMany(x => x.GetComponentsInChildren<Tutorial>(true))
            .FirstOrDefault(x => x.TutorialCode == code);
    }
}
