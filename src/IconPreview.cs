/*
 * On Awake, creates one child UI Image per sprite in icons, named "icon" plus its index; the icon
 * field ends up holding the last child created.
 */
using UnityEngine;
using UnityEngine.UI;
public class IconPreview : MonoBehaviour
{
    public Sprite[] icons;
    GameObject icon;
    void Awake()
    {
        for (int i = 0; i < icons.Length; i++)
        {
            icon = new GameObject("icon" + i);
            icon.transform.SetParent(this.gameObject.transform);
            icon.AddComponent<RectTransform>();
            icon.AddComponent<Image>();
            icon.GetComponent<Image>().sprite = icons[i];
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
