/*
 * Click handler that deactivates toHide and then activates next; both references must be assigned.
 */
using UnityEngine;

public class ShowNextOnClick : MonoBehaviour {

    public GameObject toHide, next;

    public void OnClick()
    {
        toHide.SetActive(false);
        next.SetActive(true);
    }
}
