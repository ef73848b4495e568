/*
 * Drives the game through its host to check boosters from end to end: which booster cards a stage
 * shows and the free stock a first unlock grants, picking and unpicking boosters for a round, the
 * one-time and durational boosters inside a round, ice rows and their tutorial, and the gem and
 * booster shops. Each fact starts a fresh save through Game.Start or OpenStageOne, whose prepare
 * callback edits the user before play begins. After that it acts only through clicks, touches and
 * simulated waits, and reads the results back from DataManager.activeUser, BoosterEquip and the
 * scene. Every fact ends by asserting that the host logged no errors.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Issue 6: booster cards on Home, boosters in a round, ice, the gem and booster shops.</summary>
public class BoosterShopTests
{
    /// <summary>The ice tutorial is left to show.</summary>
    static readonly string[] Seen = Game.Seen.Except(new[] { "Ice Tutorial" }).ToArray();

    /// <summary>Starts on the save, leaves the title screen and opens stage 1's detail.</summary>
    static void OpenStageOne(string save, System.Action<User> prepare = null)
    {
        Game.Start(save, prepare: prepare, seen: Seen);
        Host.Click("Play Button");
        Host.Wait(1f);
        Host.Click("Stage 1");
        Host.Wait(0.5f);
    }

    /// <summary>
    /// Reads the saved stock record, not the label on screen. LINQ First throws when the user has
    /// no booster of that name, so a missing record fails the fact at this call instead of
    /// returning a default.
    /// </summary>
    static BoosterModel Stock(string name) => DataManager.activeUser.boosterList.First(b => b.boosterName == name);

    /// <summary>
    /// Reads the count label on the card named after the booster, such as "Auto Chef Card", so it
    /// only works while that card is active on the stage detail.
    /// </summary>
    static string Count(string card) => Host.FindActive(card + " Card").GetComponent<BoosterDetailUI>().CountText.text;

    [Fact]
    public void BoosterCardsShowFromTheirStageGrantFreeStockOnceAndPickIntoTheList()
    {
        string save = Game.NewSave();
        // Stage 1 unlocked shows the Auto Chef card but not the Calm Booster card, and unlocking
        // it records both Patience Booster and Auto Chef, in that order.
        OpenStageOne(save, u => u.latestUnlockStageID = 1);
        Assert.NotNull(Host.FindActive("Auto Chef Card"));
        Assert.Null(Host.FindActive("Calm Booster Card"));
        Assert.Equal(new[] { "Patience Booster", "Auto Chef" }, DataManager.activeUser.boosterUnlocked.Select(b => b.boosterName));
        // The saved amount and the card label must agree: the free grant of 2 is both stored and
        // shown.
        Assert.Equal((2, "2"), ((int)Stock("Auto Chef").amount, Count("Auto Chef")));

        // A second click on an already picked booster must not add it twice; only the check mark
        // removes it again.
        Host.Click("Patience Booster Button");
        Host.Click("Patience Booster Button");
        Assert.Equal(new[] { Scenes.Boosters[0] }, BoosterEquip.Instance.BoosterList);
        Assert.NotNull(Host.FindActive("Patience Booster Check"));
        Host.Click("Patience Booster Check");
        Assert.Empty(BoosterEquip.Instance.BoosterList);
        Assert.Null(Host.FindActive("Patience Booster Check"));
        Host.Quit();

        // Known boosters get no second gift; a saved but never unlocked one gets it on top.
        OpenStageOne(save, u =>
        {
            // Raising the unlock to stage 2 on the same save reveals Calm Booster. The save
            // already holds 1 Calm Booster that was never unlocked, so the free 2 are added on top
            // of it and the card shows 3, while Patience Booster stays at 2.
            u.latestUnlockStageID = 2;
            u.boosterList.Add(new BoosterModel { boosterName = "Calm Booster", amount = 1 });
        });
        Assert.Equal(("2", "3"), (Count("Patience Booster"), Count("Calm Booster")));
        Assert.Equal(3, DataManager.activeUser.boosterUnlocked.Count);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void BoostersFillTheShelfAndWorkInTheRound()
    {
        OpenStageOne(Game.NewSave(), u =>
        {
            u.latestUnlockStageID = 1;
            // Patience Booster is stocked and already unlocked, so it gets no gift; Auto Chef is
            // new on this save and gets its free stock.
            u.boosterList.Add(new BoosterModel { boosterName = "Patience Booster", amount = 5 });
            u.boosterUnlocked.Add(u.boosterList[0]);
        });
        Host.Click("Patience Booster Button");
        Host.Click("Auto Chef Button");
        Host.Click("Play Stage Button");
        Host.Wait(5f);
        var gc = GameController.Instance;
        // The shelf counters are not the raw stock: Patience Booster has 5 in stock yet shows 3,
        // and Auto Chef shows 1.
        Assert.Equal(new[] { "3", "1" }, new[] { "Counter 0", "Counter 1" }.Select(c => Host.FindActive(c).GetComponentInChildren<Text>().text));
        // Only two boosters were picked, so there is no third shelf slot, and no duration badge
        // shows until a durational booster is running.
        Assert.Null(Host.FindActive("Booster 2"));
        Assert.Null(Host.FindActive("Counter 2"));
        Assert.Null(Host.FindActive("Booster Duration"));

        // One-time: armed, then the tapped customer gains 30% patience and one is used.
        var customer = gc.currentCustomerList[1].GetComponent<Customer>();
        Host.Touch(Host.FindActive("Booster 0"));
        Host.Step();
        // With the comment's 30%, 10 rising to 19 means 9 was added, which is 30% of a full
        // patience of 30.
        customer.patienceTime = 10f;
        Host.Click(Host.FindActive("1").transform.Find("Customer Icon").GetComponent<Button>());
        Assert.Equal(19f, customer.patienceTime, 1);
        // The armed booster takes the tap on the customer icon, so the selection stays on customer
        // 0 instead of moving to 1.
        Assert.Equal(0, gc.currentCustIndex);
        // One use lowers both the shelf counter (3 to 2) and the saved stock (5 to 4).
        Assert.Equal(("2", 4f), (Host.FindActive("Counter 0").GetComponentInChildren<Text>().text, Stock("Patience Booster").amount));

        // Tapping it twice disarms it: the customer button chooses again.
        Host.Touch(Host.FindActive("Booster 0"));
        Host.Step();
        // The second touch disarms the booster, so the next icon click selects customer 1 and no
        // stock is spent.
        Host.Touch(Host.FindActive("Booster 0"));
        Host.Step();
        Host.Click(Host.FindActive("1").transform.Find("Customer Icon").GetComponent<Button>());
        Assert.Equal(1, gc.currentCustIndex);
        Assert.Equal(4f, Stock("Patience Booster").amount);

        // Durational: every slot is what the customer needs, no shuffling, then it leaves.
        Host.Touch(Host.FindActive("Booster 1"));
        Host.Step();
        // Every board slot must now hold the first ingredient the selected customer still needs,
        // that is one whose remaining count is above zero.
        var need = gc.ingEachCustomerList[gc.currentCustIndex].First(d => d.Values.First() > 0).Keys.First();
        Assert.All(gc.ingredientList, s => Assert.Equal(need, s.GetComponent<Ingredient>().ingredientData));
        Assert.False(Host.FindActive("Shuffle Button").GetComponent<Button>().interactable);
        // About three seconds in, the badge reads 8 and is green.
        Host.Wait(3f);
        Assert.Equal("8", Host.FindActive("Booster Duration").GetComponentInChildren<Text>().text);
        Assert.Equal(Color.green, Host.FindActive("Booster Duration").GetComponent<Image>().color);
        // Nine more seconds outlast the 8 left, so the booster ends: its shelf slot and badge go
        // away, shuffling works again, and one Auto Chef has been spent, leaving 1.
        Host.Wait(9f);
        Assert.Empty(BoosterEquip.Instance.BoosterList);
        Assert.Null(Host.FindActive("Booster 1"));
        Assert.Null(Host.FindActive("Booster Duration"));
        Assert.True(Host.FindActive("Shuffle Button").GetComponent<Button>().interactable);
        Assert.Equal(1f, Stock("Auto Chef").amount);
        Assert.Empty(Host.Errors);
    }

    /// <summary>
    /// Ice objects are named with a two-digit index ("Ice 00"). The result is null when that ice is
    /// not active, otherwise its sprite name, which tells whole ice from cracked ice.
    /// </summary>
    static string Ice(int i) => Host.FindActive("Ice " + i.ToString("00"))?.GetComponent<SpriteRenderer>().sprite.name;

    static void TapIce(int i)
    {
        // The 0.3 s wait gives the tap time to swap the sprite or remove the ice before the next
        // read.
        Host.Touch(Host.FindActive("Ice " + i.ToString("00")));
        Host.Wait(0.3f);
    }

    [Fact]
    public void IceRowsSpawnWhileSellingAndBreakInTwoTaps()
    {
        // Adding "Stage1" to the open stages makes "Stage 2" clickable; ice comes up in that
        // stage.
        Game.Start(Game.NewSave(), prepare: u => { u.latestUnlockStageID = 1; u.OpenStageList.Add("Stage1"); }, seen: Seen);
        Host.Click("Play Button");
        Host.Wait(1f);
        Host.Click("Stage 2");
        Host.Wait(0.5f);
        Host.Click("Play Stage Button");
        Host.Wait(1f);
        SceneTutorialManager.Instance.GetTutorial("Ice Tutorial").BlankScreen = null; // a State tutorial may have none
        Host.Wait(13f);
        // After 13 seconds of selling, rows 00 to 03 hold whole ice and 04 holds none.
        Assert.Equal(new[] { "Ice", "Ice", "Ice", "Ice", null }, Enumerable.Range(0, 5).Select(Ice));
        Assert.NotNull(Host.FindActive("Ice Tutorial"));
        // While the tutorial is open, tapping the ice does not crack it; the tutorial must be
        // dismissed first.
        TapIce(0);
        Assert.Equal("Ice", Ice(0));
        // After the tutorial, breaking takes two taps: whole to "Ice - Cracked", then gone.
        Host.Click("Ice Next Button");
        TapIce(0);
        Assert.Equal("Ice - Cracked", Ice(0));
        TapIce(0);
        Assert.Null(Ice(0));

        // With every row taken, breaking row 1 frees it for the next spawn.
        var ice = Object.FindObjectOfType<IceController>();
        // ActivateIce is called directly on all four rows so that every row is taken before the
        // ice is broken.
        for (int row = 0; row < 4; row++) ice.ActivateIce(row);
        Host.Wait(1f);
        // Each of Ice 04 to 07 is touched twice, with one frame between touches, which breaks all
        // four.
        foreach (int i in new[] { 4, 5, 6, 7, 4, 5, 6, 7 }) { Host.Touch(Host.FindActive("Ice " + i.ToString("00"))); Host.Step(); }
        Host.Wait(0.3f);
        Assert.Null(Ice(4));
        Host.Wait(5.5f);
        // After 5.5 more seconds, all four are whole ice again.
        Assert.Equal(new[] { "Ice", "Ice", "Ice", "Ice" }, Enumerable.Range(4, 4).Select(Ice));
        Assert.Empty(Host.Errors);
    }

    /// <summary>
    /// The title of the open modal, or null when no modal panel is active. The check relies on
    /// Unity's implicit bool for a found object.
    /// </summary>
    static string Modal() => Host.FindActive("Modal Panel") ? Host.FindActive("Modal Title").GetComponent<Text>().text : null;

    [Fact]
    public void GemShopOpensFromHomeBeforeAndAfterARoundAndBuysGemsWithCoins()
    {
        Game.StartOnHome();
        Host.Click("Shop Button");
        Host.Wait(0.6f);
        // The shop has finished sliding in once it sits at the local origin.
        Assert.Equal(Vector3.zero, Host.FindActive("Shop").transform.localPosition);
        Host.Key(KeyCode.Escape);
        Host.Wait(0.6f);
        Play.EnterStage(0);
        Host.Click("Pause Button");
        Host.Click("Quit Button");
        Host.Click("Button 1");
        // "Button 1" confirms the quit dialog; the two-second wait lets Home load again before the
        // shop is opened a second time.
        Host.Wait(2f);

        Host.Click("Shop Button");
        Host.Wait(0.6f);
        // Coming back to Home must not leave a second ShopManager or a second shop window behind.
        Assert.Single(Object.FindObjectsOfType<ShopManager>());
        Assert.Single(Object.FindObjectsOfType<WindowElement>(), w => w.name == "Shop Window");
        Assert.Equal(Vector3.zero, Host.FindActive("Shop").transform.localPosition);
        Host.Click("Buy Gem Button");
        Assert.Equal("Not Enough Coin", Modal());
        Host.Click("Button 1");
        Host.Wait(0.5f);
        var user = DataManager.activeUser;
        // 1500 coins cover one gem purchase: afterwards 500 coins remain, the gems read 13 and one
        // coin purchase is counted.
        user.money = 1500;
        Host.Click("Buy Gem Button");
        Assert.Equal("Confirmation", Modal());
        Host.Click("Button 1");
        Host.Wait(0.5f);
        Assert.Equal((500, 13, 1), (user.money, user.premiumMoney, user.buyGemWithCoinCount));
        // After the first purchase, the displayed coin price reads "10k" and the gem label matches
        // the saved 13.
        Assert.Equal(("10k", "13"), (Host.FindActive("Price Text").GetComponent<Text>().text, Host.FindActive("Gem Text").GetComponent<Text>().text));
        Host.Key(KeyCode.Escape);
        Host.Wait(0.6f);
        Assert.Null(Host.FindActive("Shop Window"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void BoosterShopBuysStockWithGemsOrSendsToTheGemShop()
    {
        OpenStageOne(Game.NewSave(), u =>
        {
            u.latestUnlockStageID = 1;
            // Both boosters are unlocked but their amount is left at its default, so neither has
            // stock.
            foreach (var name in new[] { "Patience Booster", "Auto Chef" }) u.boosterList.Add(new BoosterModel { boosterName = name });
            u.boosterUnlocked.AddRange(u.boosterList);
        });
        // With no stock, clicking the booster opens its shop instead of picking it, so nothing is
        // equipped.
        Host.Click("Patience Booster Button");
        Host.Wait(0.6f);
        Assert.Empty(BoosterEquip.Instance.BoosterList);
        // One Patience Booster purchase costs 2 gems.
        Assert.Equal("2", Host.FindActive("Booster Slot").GetComponent<ItemShopSlot>().PriceText.text);
        Host.Click("Buy Booster Button");
        Assert.Equal("Confirmation", Modal());
        Host.Click("Button 1");
        Host.Wait(0.6f);
        Assert.Null(Host.FindActive("Booster Shop"));
        // After buying, the shop closes, 1 gem is left, and the card shows 3, so one purchase
        // brings 3 boosters; a second click now picks the booster.
        Assert.Equal((1, "3"), (DataManager.activeUser.premiumMoney, Count("Patience Booster")));
        Host.Click("Patience Booster Button");
        Assert.Single(BoosterEquip.Instance.BoosterList);

        // One gem is not enough: the gem shop opens, and from there it says so.
        Host.Click("Auto Chef Button");
        // With 1 gem against a price of 2, buying sends the player to the gem shop, whose own buy
        // button then reports "Not Enough Gem" and leaves Auto Chef at zero.
        Host.Wait(0.6f);
        Host.Click("Buy Booster Button");
        Host.Wait(0.6f);
        Assert.NotNull(Host.FindActive("Shop Window"));
        Host.Click("Buy Booster Button");
        Assert.Equal("Not Enough Gem", Modal());
        Assert.Equal(0f, Stock("Auto Chef").amount);
        Assert.Empty(Host.Errors);
    }
}
