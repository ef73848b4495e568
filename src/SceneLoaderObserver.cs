using UnityEngine;

/// <summary>
/// Sits on the object tagged "SceneObserver" in a scene that needs time to build itself; the scene
/// sets SceneReady once it is playable.
/// </summary>
public class SceneLoaderObserver : MonoBehaviour
{
    public bool SceneReady = false;
}
