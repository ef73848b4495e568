/*
 * Editor-made asset for one booster; BoosterDetailUI copies it into saved models, and BoosterShelf
 * applies it to shelf slots.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Booster", menuName = "Data/Booster Data", order = 1)]
public class BoosterData : ScriptableObject
{
    public string boosterName;
    public Sprite boosterSprite;
    public float effect;
    public Booster.BoosterType boosterType;
    public string description;
}
