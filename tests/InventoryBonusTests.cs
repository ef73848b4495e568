/*
 * Tests dragging items between bag and equip slots, and the daily bonus panel, through Host. Items
 * are added in a prepare callback or taken from a sample save before the game starts, and
 * Host.Quit followed by Game.Start on the same path checks what was written to disk. In reads a
 * slot as the sprite name and amount of the ItemData inside it, so every check compares what the
 * slots visibly hold.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Issue 6: the inventory's bag and equip slots, and the daily bonus.</summary>
public class InventoryBonusTests
{
    /// <summary>
    /// Sprite names take the "Item - " prefix, so items without such a sprite, like Cap and Boot
    /// below, still get a name.
    /// </summary>
    static ItemModel Item(string name, int id, int amount, int slot, Slot.SlotType type = Slot.SlotType.INVENTORY) =>
        new ItemModel { itemName = name, id = id, amount = amount, slotID = slot, slotType = type, spriteName = "Item - " + name };

    /// <summary>Bag: Hat x2, Apron; equipped: Ladle (as in the example's save Saves/Inventory).</summary>
    static void Items(User u) => u.items.AddRange(new[] { Item("Hat", 1, 2, 0), Item("Apron", 2, 1, 1), Item("Ladle", 3, 1, 0, Slot.SlotType.EQUIP) });

    /// <summary>"sprite xamount" of the item in the slot, or null.</summary>
    static string In(string slot)
    {
        // Takes the first ItemData under the active slot; an empty slot yields null.
        var item = Host.FindActive(slot).GetComponentInChildren<ItemData>();
        return item == null ? null : item.GetComponent<Image>().sprite.name + " x" + item.GetComponentInChildren<Text>().text;
    }

    static void Drag(string from, string to)
    {
        // The drag starts on the item object, not on the slot, and 0.6 seconds let the item
        // settle.
        Host.Drag(Host.FindActive(from).GetComponentInChildren<ItemData>().gameObject, Host.FindActive(to));
        Host.Wait(0.6f);
    }

    [Fact]
    public void SavedItemsArePlacedAndAnEquippedItemIsSavedAtQuit()
    {
        string save = Game.SampleSave("Inventory");
        Game.Start(save);
        Assert.Equal(new[] { "Item - Hat x2", "Item - Apron x1", null, null, "Item - Ladle x1", null },
            new[] { "Bag Slot 0", "Bag Slot 1", "Bag Slot 2", "Bag Slot 3", "Equip Slot 0", "Equip Slot 1" }.Select(In));
        // A stack of two dropped on an empty equip slot splits: Hat x2 becomes Hat x1 in the bag
        // and Hat x1 equipped.
        Drag("Bag Slot 0", "Equip Slot 1");
        Assert.Equal(("Item - Hat x1", "Item - Hat x1"), (In("Bag Slot 0"), In("Equip Slot 1")));
        Host.Quit();

        Game.Start(save);
        Assert.Equal(("Item - Hat x1", "Item - Hat x1"), (In("Bag Slot 0"), In("Equip Slot 1")));
        // Hat x1 twice, Apron and Ladle make four records after the reload.
        Assert.Equal(4, DataManager.activeUser.items.Count);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void DragsMoveSwapSplitReturnAndMergeItems()
    {
        Game.Start(Game.NewSave(), prepare: Items);
        // Apron moves to the empty slot 3, then Hat dropped on slot 3 swaps with it, leaving Apron
        // in slot 0 and Hat x2 in slot 3.
        Drag("Bag Slot 1", "Bag Slot 3");
        Drag("Bag Slot 0", "Bag Slot 3");
        Assert.Equal(new[] { "Item - Apron x1", null, null, "Item - Hat x2" }, Enumerable.Range(0, 4).Select(i => In("Bag Slot " + i)));

        Drag("Bag Slot 3", "Equip Slot 1");
        // The second drop on the equip slot already holding a Hat changes nothing.
        Drag("Bag Slot 3", "Equip Slot 1");
        Assert.Equal(("Item - Hat x1", "Item - Hat x1"), (In("Bag Slot 3"), In("Equip Slot 1")));

        // Equipping another item sends the equipped one to the first free bag slot.
        Drag("Bag Slot 0", "Equip Slot 0");
        Assert.Equal(new[] { null, "Item - Ladle x1", "Item - Apron x1" }, new[] { "Bag Slot 0", "Bag Slot 1", "Equip Slot 0" }.Select(In));

        // Unequipping merges into the matching stack, or else takes the first free bag slot.
        Drag("Equip Slot 1", "Bag Slot 0");
        Drag("Equip Slot 0", "Bag Slot 2");
        Assert.Equal(new[] { "Item - Apron x1", null, "Item - Hat x2", null, null }, new[] { "Bag Slot 0", "Bag Slot 2", "Bag Slot 3", "Equip Slot 0", "Equip Slot 1" }.Select(In));

        // A drop on something that is not a slot returns the item to where it came from.
        Drag("Bag Slot 1", "News");
        Assert.Equal("Item - Ladle x1", In("Bag Slot 1"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void AFullBagSendsUnequipsAndSwapsBackAndAnItemWithoutItsSpriteIsStillSaved()
    {
        string save = Game.NewSave();
        Game.Start(save, prepare: u => u.items.AddRange(new[] { Item("Hat", 1, 1, 0), Item("Apron", 2, 1, 1), Item("Cap", 4, 1, 2), Item("Boot", 5, 1, 3), Item("Ladle", 3, 1, 0, Slot.SlotType.EQUIP) }));
        // No Ladle stack and no free bag slot: unequipping and equipping over it both leave things as they were.
        Drag("Equip Slot 0", "Bag Slot 0");
        Drag("Bag Slot 0", "Equip Slot 0");
        Assert.Equal(("Item - Hat x1", "Item - Ladle x1"), (In("Bag Slot 0"), In("Equip Slot 0")));
        // Cap and Boot match no sprite; the swap is saved with them at quit.
        Drag("Bag Slot 0", "Bag Slot 1");
        Host.Quit();
        Assert.Empty(Host.Errors);

        Game.Start(save);
        // Sorted by slot type then slot, the reloaded items show the swap and still include Cap
        // and Boot.
        Assert.Equal(new[] { "Apron", "Hat", "Cap", "Boot", "Ladle" }, DataManager.activeUser.items.OrderBy(i => i.slotType).ThenBy(i => i.slotID).Select(i => i.itemName));
    }

    /// <summary>
    /// A bonus counts as available while its button is interactable.
    /// </summary>
    static bool Active(int bonus) => Host.FindActive("Bonus " + bonus).GetComponent<Button>().interactable;

    [Fact]
    public void DailyBonusGivesGemsOncePerDayAfterTheAd()
    {
        Game.StartOnHome();
        Host.Click("Daily Bonus Button");
        Host.Wait(0.6f);
        Assert.Equal(Vector3.zero, Host.FindActive("Fortune Dialog Panel").transform.localPosition);
        // On a new save only bonus 1 is available; taking it raises gems from 3 to 4, stores bonus
        // 1 with today's date and disables both buttons.
        Assert.Equal(new[] { true, false }, new[] { Active(1), Active(2) });
        Host.Click("Bonus 1");
        var user = DataManager.activeUser;
        Assert.Equal((4, 1, DateTime.Today), (user.premiumMoney, user.lastBonusTaken, user.lastBonusTakenDate));
        Assert.Equal("You got daily bonus!", Host.FindActive("Modal Question").GetComponent<Text>().text);
        Assert.Equal(new[] { false, false }, new[] { Active(1), Active(2) });
        Host.Click("Button 1");
        Host.Wait(0.5f);

        // Closing during the spin leaves the dialog in place; once the spin is over, Escape closes
        // the panel.
        Host.Click("Spin Button");
        Host.Click("Close Daily Bonus Button");
        Host.Wait(1f);
        Assert.Equal(Vector3.zero, Host.FindActive("Fortune Dialog Panel").transform.localPosition);
        Host.Wait(3.5f);
        Host.Key(KeyCode.Escape);
        Host.Wait(0.6f);
        Assert.Null(Host.FindActive("Daily Bonus Panel"));
        Host.Quit();

        // Restarted on the same day, bonus 2 is still unavailable.
        Game.Start(Application.persistentDataPath);
        Host.Click("Daily Bonus Button");
        Assert.False(Active(2));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void DailyBonusWrapsAfterTheEighth()
    {
        // Bonus 7 taken yesterday makes bonus 8 available; taking it gives one gem and sets
        // lastBonusTaken back to 0.
        Game.StartOnHome(u => { u.lastBonusTaken = 7; u.lastBonusTakenDate = DateTime.Today.AddDays(-1); });
        Host.Click("Daily Bonus Button");
        Host.Wait(0.6f);
        Host.Click("Bonus 8");
        Assert.Equal((4, 0), (DataManager.activeUser.premiumMoney, DataManager.activeUser.lastBonusTaken));
        Assert.Empty(Host.Errors);
    }
}
