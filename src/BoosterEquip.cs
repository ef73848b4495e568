/*
 * Keeps a single copy that survives scene loads and holds the BoosterData chosen in
 * BoosterDetailUI until BoosterShelf reads it. A later duplicate destroys itself, and loading
 * build index 2 clears the list ten seconds afterwards.
 */
using System.Collections.Generic;
using UnityEngine;

public class BoosterEquip : MonoBehaviour
{
    public static BoosterEquip Instance = null;
    public List<BoosterData> BoosterList = new List<BoosterData>();

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// The level argument is the scene's build index; indexes 0 and 1 keep the selection.
    /// </summary>
    void OnLevelWasLoaded(int level)
    {
        if (Instance == this)
        {
            switch (level)
            {
                case 0:

                    break;
                case 1:
                    break;
                case 2:
                    LeanTween.delayedCall(10, () => BoosterList.Clear());
                    break;
            }
        }
    }

    void Start()
    {

    }
    void Update()
    {

    }
}
