using UnityEngine;

/// <summary>
/// Persistent holder of the status bar. The bar comes back on the home screen after each load.
/// </summary>
public class StatusManager : MonoBehaviour
{
    public static StatusManager Instance = null;
    public StatusUI statusUI;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }
    }

    void OnLevelWasLoaded(int level)
    {
        if (Instance == this && level == 1)
        {
            statusUI.ShowStatus();
        }
    }
}
