/*
 * Registers this window with WindowManager while enabled and removes it when disabled, so
 * WindowManager.Instance must already exist.
 */
using UnityEngine;
using UnityEngine.Events;

public class WindowElement : MonoBehaviour {

    /// <summary>
    /// WindowManager calls this on Escape, so it must be set.
    /// </summary>
    public UnityAction CloseAction;

    void OnEnable () {
        WindowManager.Instance.AddWindow(this);
    }

    void OnDisable()
    {
        WindowManager.Instance.RemoveWindow(this);
    }
}
