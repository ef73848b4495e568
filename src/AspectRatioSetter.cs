/*
 * Records layout data for listed scene objects into a shared AspectRatioSetting asset at start.
 * Each item adds its instance ID and its x and y world position at matching indexes of the asset's
 * lists, and each sprite item adds its ID and SpriteRenderer size.
 */
using System.Collections.Generic;
using UnityEngine;

public class AspectRatioSetter : MonoBehaviour
{
    public AspectRatioSetting aspectRatioData;
    public List<GameObject> items = new List<GameObject>();
    public List<Transform> itemsTransform = new List<Transform>();
    public List<GameObject> itemsWithSprite = new List<GameObject>();

    private void Start()
    {
        for (int i = 0; i < items.Count; i++)
        {
            itemsTransform.Add(items[i].transform);
            aspectRatioData.gameObjectIDs.Add(items[i].GetInstanceID());
            aspectRatioData.xPos.Add(items[i].transform.position.x);
            aspectRatioData.yPos.Add(items[i].transform.position.y);
        }

        // Entries are appended and never cleared here, and every object in itemsWithSprite needs a
        // SpriteRenderer.
        for (int i = 0; i < itemsWithSprite.Count; i++)
        {
            aspectRatioData.objWithSpriteIDs.Add(itemsWithSprite[i].GetInstanceID());
            float ySpriteSize = itemsWithSprite[i].GetComponent<SpriteRenderer>().size.y;
            float xSpriteSize = itemsWithSprite[i].GetComponent<SpriteRenderer>().size.x;
            aspectRatioData.spriteHeight.Add(ySpriteSize);
            aspectRatioData.spriteWidth.Add(xSpriteSize);
        }
    }

    private void Update()
    {
    }
}
