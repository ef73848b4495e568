/*
 * Turns a list of background pieces into an endless strip, driven each frame by the shared
 * GameController gameplay state. Initialize must run first: it takes the first piece's x as the
 * origin and starts every piece scrolling. While walking, a front piece that has moved a full
 * width left of that origin goes behind the last piece and moves to the end of the list. A
 * non-loopable piece first takes a loopable piece's sprite and becomes loopable. Selling stops
 * scrolling after half a second, and walking starts it again after 1.4 seconds.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Lean.Localization;
public class BackgroundController : MonoBehaviour
{
    public float speed = 1f;
    public List<GameObject> backgroundList = new List<GameObject>();
    private float startX;
    private int bgCount;
    private bool scrolling;

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        switch (GameController.Instance.gameplayState)
        {
            case GameController.GameplayState.START:
                break;
            case GameController.GameplayState.SELLING:
                if (scrolling)
                {
                    LeanTween.delayedCall(0.5f, () =>
                    {
                        ChangeScrollingState(false);
                    });
                    // The flag is cleared at once, so the delayed stop is queued only once per
                    // change of state and not on every frame.
                    scrolling = false;
                }
                break;
            case GameController.GameplayState.WALKING:
                // Example: with startX 0 and width 10, the front piece is recycled once its x
                // drops below -10.
                var backgroundCondition = backgroundList[0].transform.position.x < (startX - backgroundList[0].GetComponent<BackgroundScroller>().width);
                if (backgroundCondition)
                {
                    var loop = backgroundList[0].GetComponent<BackgroundScroller>().loopable;
                    var first = backgroundList[0];
                    var last = backgroundList.LastOrDefault();
                    if (!loop)
                    {
                        var backgroundSelected = backgroundList.Select(
                            background => background).Where(background => background.GetComponent<BackgroundScroller>().loopable == true).FirstOrDefault();

                        first.GetComponent<BackgroundScroller>().loopable = true;
                        first.GetComponent<SpriteRenderer>().sprite = backgroundSelected.GetComponent<SpriteRenderer>().sprite;
                    }
                    // Example: last piece at x 20 and front width 10 gives x 30, so the pieces sit
                    // edge to edge.
                    var posX = last.transform.position.x + first.GetComponent<BackgroundScroller>().width;
                    first.transform.position = new Vector3(posX, last.transform.position.y, last.transform.position.z);
                    // Adding before removing index 0 moves the front piece to the end and keeps
                    // the count the same.
                    backgroundList.Add(first);
                    backgroundList.RemoveAt(0);
                }
                if (!scrolling)
                {
                    LeanTween.delayedCall(1.4f, () =>
                    {
                        ChangeScrollingState(true);
                    });
                    scrolling = true;
                }
                break;
            case GameController.GameplayState.END:
                break;
        }

    }
    public void Initialize()
    {
        // Read before any rotation, so the origin is the first piece's starting x.
        startX = backgroundList[0].transform.position.x;
        bgCount = backgroundList.Count;
        ChangeScrollingState(true);
        scrolling = true;
    }

    void ChangeScrollingState(bool scroll)
    {
        for (int i = 0; i < backgroundList.Count; i++)
        {
            backgroundList[i].GetComponent<BackgroundScroller>().isScrolling = scroll;
        }
    }
}
