/*
 * Serializable data records for boosters, inventory items and per-stage progress, held in the
 * lists of User.
 */
using System;
using UnityEngine;

[Serializable]
public class BoosterModel
{
    public BoosterModel()
    {

    }

    public string boosterName { get; set; }

    public float effect { get; set; }

    public int amount { get; set; }

    public Booster.BoosterType boosterType { get; set; }

    public string description { get; set; }

}

[Serializable]
public class ItemModel
{
    public ItemModel()
    {

    }

    public string itemName { get; set; }
    public int id { get; set; }
    public int slotID { get; set; }
    public Slot.SlotType slotType { get; set; }
    public int amount { get; set; }
    public string description { get; set; }
    public string spriteName { get; set; }
    /// <summary>
    /// There are two separate costs, one for each of the balances User keeps, money and
    /// premiumMoney.
    /// </summary>
    public int price { get; set; }
    public int premiumPrice { get; set; }

}
[Serializable]
public class StageModel
{
    public StageModel()
    {

    }
    /// <summary>
    /// SetNewSuperUser in User fills stageID values 0 to 58, in step with the list index.
    /// </summary>
    public int stageID { get; set; }
    public int starAmount { get; set; }
    public int highScore { get; set; }
}
