using UnityEngine;

/// <summary>
/// A bag or equipment slot; itemObj is the item object sitting in it, if any.
/// </summary>
public class Slot : MonoBehaviour
{
    public enum SlotType
    {
        INVENTORY,
        EQUIP
    }

    public int slotID;
    public SlotType type;
    public GameObject itemObj;

    /// <summary>
    /// Takes the item child left after a drop, or none.
    /// </summary>
    public void RefreshSlot()
    {
        ItemData item = GetComponentInChildren<ItemData>(true);
        itemObj = item != null ? item.gameObject : null;
    }
}
