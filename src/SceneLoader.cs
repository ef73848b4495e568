using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Persistent scene switcher. The boot scene hands over to Home once the persistent managers are up.
/// The loading screen stays until a scene with a SceneObserver reports that it is ready.
/// </summary>
public class SceneLoader : MonoBehaviour
{
    public static SceneLoader Instance = null;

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

    void Start()
    {
        if (SceneManager.GetActiveScene().buildIndex == 0)
        {
            LoadScene("Home");
        }
    }

    public void LoadScene(string sceneName)
    {
        StartCoroutine(Load(sceneName));
    }

    IEnumerator Load(string sceneName)
    {
        UIController.Instance.LoadingScreen.SetActive(true);
        SceneManager.LoadScene(sceneName);
        // The load itself happens at the start of the next frame.
        yield return null;
        GameObject observer = GameObject.FindGameObjectWithTag("SceneObserver");
        if (observer != null)
        {
            SceneLoaderObserver sceneObserver = observer.GetComponent<SceneLoaderObserver>();
            yield return new WaitUntil(() => sceneObserver == null || sceneObserver.SceneReady);
        }
        UIController.Instance.LoadingScreen.SetActive(false);
    }
}
