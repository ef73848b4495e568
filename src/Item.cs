/*
 * A plain data asset for one item: name, id, description, coin and premium prices, and its sprite.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Item", menuName = "Data/Item", order = 1)]
public class Item : ScriptableObject
{
    public string itemName;
    public int id;
    public string description;
    public int price;
    public int premiumPrice;
    public Sprite itemSprite;

}
