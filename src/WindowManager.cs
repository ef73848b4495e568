/*
 * Singleton that tracks open windows in the order they were enabled, with the last entry topmost.
 * Escape closes the topmost window; with no window open it opens the title screen from HOME or
 * asks to quit from TITLE. The list is cleared whenever a scene loads.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Lean.Localization;

public class WindowManager : MonoBehaviour {

    public static WindowManager Instance = null;

    private static UnityEngine.Events.UnityAction bga;

    private List<WindowElement> windowsStack = new List<WindowElement>();

    /// <summary>
    /// A second instance destroys its own GameObject, so only the first one keeps the list.
    /// </summary>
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



    public void AddWindow(WindowElement window)
    {
        windowsStack.Add(window);
    }

    public int GetOpenWindowCount()
    {
        return windowsStack.Count;
    }

    public void RemoveWindow(WindowElement window)
    {
        if (windowsStack.Any(x=>x==window))
        {
            windowsStack.Remove(window);
        }
    }

	// Update is called once per frame
	void Update () {
        switch(GameManager.gameState)
        {
            case GameManager.GameState.HOME:
                if (Input.GetKeyDown(KeyCode.Escape) && windowsStack.Count == 0)
                {
                    FindObjectOfType<HomeManager>().OpenTitleScreen();
                    Debug.Log(GameManager.gameState);
                }
                break;
            case GameManager.GameState.TITLE:
                if(Input.GetKeyDown(KeyCode.Escape) && windowsStack.Count == 0)
                {
                    Debug.Log(GameManager.gameState);

                    ModalPanel.Instance.MessageBox(null, LeanLocalization.GetTranslationText("Are you sure?"), LeanLocalization.GetTranslationText("Are you sure you want to exit?"), () => { Application.Quit();}, null, null, null, false, "YesNo");
                    // Returns so that nothing else runs this frame once the quit prompt is shown.
                    return;
                }

                break;
        }
       

        if(Input.GetKeyDown(KeyCode.Escape) && windowsStack.Count > 0)
        {
                WindowElement lastWindow = windowsStack.LastOrDefault();
                // CloseAction may already remove the window, for example through OnDisable, so the
                // removal below happens only if the entry is still there.
                lastWindow.CloseAction.Invoke();
                 if (windowsStack.Any(x => x == lastWindow))
                {
                    windowsStack.Remove(lastWindow);
                }
          
        }
	}

    void OnLevelWasLoaded(int level)
    {
        if(Instance == this)
        {
            // Only the surviving singleton clears its list, dropping entries left from the
            // previous scene.
            windowsStack.Clear();
        }

    }
}
