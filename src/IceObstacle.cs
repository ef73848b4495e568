/*
 * Runs one ice block, which breaks after two taps: the first tap cracks it, and the second scales
 * it to 1.15 and disables it. While enabled, it listens to EventManager.OnIngClicked, and it
 * ignores taps while any Tutorial is active. When the block is disabled, it tells IceController so
 * the row can be freed.
 */
using System.Linq;
using UnityEngine;

public class IceObstacle : MonoBehaviour
{
    /// <summary>
    /// With a maximum of 2, the first tap cracks the block (count 0 is less than 1) and the second
    /// tap breaks it.
    /// </summary>
    int _maxTap = 2;
    int _tappedCount;
    IceController _iceController;

    public Sprite IceBlockSprite;
    public Sprite IceCrackedSprite;

    public int Row;

    void Awake()
    {
        _iceController = GameObject.FindObjectOfType<IceController>();
    }

    void OnEnable()
    {
        // The state is reset on enable, so a reused block starts uncracked.
        _tappedCount = 0;
        GetComponent<SpriteRenderer>().sprite = IceBlockSprite;
        EventManager.OnIngClicked += TapIce;
        Debug.Log("Ice Enable");
    }

    void OnDisable()
    {
        _tappedCount = 0;
        _iceController.UpdateActivatedRowList(Row);
        EventManager.OnIngClicked -= TapIce;
        Debug.Log("Ice Disable");
    }

    void TapIce(RaycastHit2D hitInfo)
    {
        if(FindObjectsOfType<Tutorial>().Any(x => x.gameObject.activeInHierarchy))
        {
            return;
        }

        // Every block gets every click, so the name check makes sure only the block that was hit
        // reacts.
        if (hitInfo.collider.tag == "Ice" && hitInfo.collider.gameObject.name == this.gameObject.name)
        {
            if(_tappedCount < _maxTap - 1)
            {
                _tappedCount++;
                GetComponent<SpriteRenderer>().sprite = IceCrackedSprite;
            }
            else
            {
                LeanTween.value(gameObject, (Vector3 val) => {
                    this.transform.localScale = val;
                }, this.transform.localScale, new Vector3(1.15f, 1.15f, 1.15f), 0.2f).setOnComplete(() => {
                    this.gameObject.SetActive(false);
                });
            }
        }
    }
}
