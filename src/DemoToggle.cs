/*
 * Mirrors the Toggle onto two objects: on changes, `on` shows when checked and `off` shows
 * otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class DemoToggle : MonoBehaviour
{
    Toggle _toggle;
    public GameObject on;
    public GameObject off;

    public void Awake()
    {
        _toggle = GetComponent<Toggle>();
        _toggle.onValueChanged.AddListener(state =>
        {
            on.SetActive(state);
            off.SetActive(!state);
        });
    }
}
