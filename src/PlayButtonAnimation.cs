/*
 * On start, scales the play button and then the Facebook button from zero to full size, 0.5 s
 * each. Only after both finish does it enable the play button's Button and Animator, and the
 * Button found on or under the Facebook button.
 */
using UnityEngine;
using Facebook.Unity;
using UnityEngine.UI;
public class PlayButtonAnimation : MonoBehaviour
{
    public GameObject PlayButton;
    public GameObject FacebookButton;
    void Start()
    {
        ShowPlayButton();
    }

    private void ShowPlayButton()
    {
        LeanTween.value(gameObject, val => PlayButton.GetComponent<RectTransform>().localScale = val, new Vector3(0,0,0), new Vector3(1,1,1),0.5f).setEaseInOutBack().setOnComplete(
            ()=>
            {
                LeanTween.value(gameObject, val => FacebookButton.GetComponent<RectTransform>().localScale = val, new Vector3(0,0,0), new Vector3(1,1,1), 0.5f).setEaseInOutBack().setOnComplete(
                    ()=>
                    {
                        PlayButton.GetComponent<Button>().interactable = true;
                        PlayButton.GetComponent<Animator>().enabled = true;
                        FacebookButton.GetComponentInChildren<Button>().interactable = true;
                    }
                );
            }
        );
    }
}
