/*
 * ScriptableObject asset, created from the Aspect Ratio > Data menu, that keeps per-object layout
 * values in lists. AspectRatioSetter fills gameObjectIDs, xPos and yPos in step, and
 * objWithSpriteIDs, spriteHeight and spriteWidth in step, so matching indexes describe one object.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Aspect Ratio Setting", menuName = "Aspect Ratio/Data", order = 1)]
public class AspectRatioSetting : ScriptableObject
{
    public List<int> gameObjectIDs = new List<int>();
    public List<float> xPos = new List<float>();
    public List<float> yPos = new List<float>();
    public List<float> xRot = new List<float>();
    public List<float> yRot = new List<float>();
    public List<float> xScale = new List<float>();
    public List<float> yScale = new List<float>();
    public List<float> zScale = new List<float>();
    public List<int> objWithSpriteIDs = new List<int>();
    public List<float> spriteHeight = new List<float>();
    public List<float> spriteWidth = new List<float>();

    private void Start()
    {
    }

    private void Update()
    {
    }
}
