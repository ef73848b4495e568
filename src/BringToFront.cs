/*
 * Each time the object is enabled, it becomes its parent's last child.
 */
using UnityEngine;

public class BringToFront : MonoBehaviour
{
    void OnEnable()
    {
        transform.SetAsLastSibling();
    }
}
