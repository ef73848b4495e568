/*
 * Plays whole rounds through the host to check the gameplay scene: loading a stage and its asset
 * bundles, customers arriving and choosing dishes, patience and faces, serving and scoring tiers,
 * the clock and the win or loss screens, continuing by gems or ads, pause, restart and the
 * scrolling scenery. StartStage is the shared entry point. It edits the user and the stage data
 * before entry, can seed the engine's random numbers so that a chosen group size arrives, and
 * waits until selling begins. Until, Slot, Tap and ServeOne then advance frames and pick board
 * slots by what the selected customer still needs, so each fact holds whatever the shuffle deals.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using State = GameController.GameplayState;

/// <summary>Issue 5: the gameplay round, its customers, serving, clock, evaluation, continue, pause and scenery.</summary>
public class GameplayTests
{
    static GameController Gc => GameController.Instance;
    static User Player => DataManager.activeUser;
    static Customer Cust(int i) => Gc.currentCustomerList[i].GetComponent<Customer>();
    /// <summary>
    /// Order panels are children of the gameplay canvas, named by queue position ("0", "1", ...).
    /// </summary>
    static Transform Order(int i) => GameObject.Find("Gameplay Canvas").transform.Find(i.ToString());
    static Button OrderButton(int i) => Order(i).Find("Customer Icon").GetComponent<Button>();
    static string Face(int i) => Order(i).Find("Customer Icon").GetComponent<Image>().sprite.name;
    /// <summary>
    /// Null when no active object has that name, so an absent label reads as null rather than
    /// throwing.
    /// </summary>
    static string Text(string name) => Host.FindActive(name)?.GetComponent<Text>().text;
    static string Scene => SceneManager.GetActiveScene().name;

    static void Until(Func<bool> done, float timeout)
    {
        // Checks done before each frame, so a condition that already holds returns at once. The
        // timeout counts simulated seconds, adding Host.FrameTime per frame, not wall-clock time.
        for (float t = 0; !done(); t += Host.FrameTime)
        {
            Assert.True(t < timeout, "timed out");
            Host.Step();
        }
    }

    /// <summary>
    /// A new player past the tutorials plays stage id (its values changed first) until the first
    /// customers are in; group > 0 seeds the engine's random numbers so that group arrives first.
    /// </summary>
    static void StartStage(int id, Action<StageData> change = null, int group = 0, Action<User> prepare = null, bool sell = true)
    {
        Game.StartOnHome(u =>
        {
            u.latestUnlockStageID = id;
            u.OpenStageList.Add("Stage" + id);
            // The stage data is changed inside prepare, so the new duration or goal is in place
            // before the stage is entered.
            change?.Invoke(Scenes.Stages[id]);
            prepare?.Invoke(u);
        });
        Play.EnterStage(id);
        Assert.Equal(State.WALKING, Gc.gameplayState);
        if (group > 0)
        {
            // Random.Range with ints excludes its upper bound, so the +1 lets group equal
            // maxAmountGroup. The search takes the first seed from 1 to 999 whose first draw is
            // that group (First throws if none is found), and the fact depends on the group draw
            // being the game's next random call after seeding.
            int seed = Enumerable.Range(1, 999).First(s => { UnityEngine.Random.InitState(s); return UnityEngine.Random.Range(1, Gc.maxAmountGroup + 1) == group; });
            // The search itself consumed a draw, so the state is seeded again to replay that first
            // draw inside the game.
            UnityEngine.Random.InitState(seed);
        }
        // sell: false leaves the round still walking, for facts that only need to lose.
        if (sell) Until(() => Gc.gameplayState == State.SELLING, 6);
    }

    static void Lose()
    {
        // Twelve seconds covers the short durations the callers set; the extra second lets the
        // evaluation panel appear.
        Until(() => Gc.gameplayState == State.END, 12);
        Host.Wait(1f);
    }

    /// <summary>A tappable board slot with an ingredient the selected customer still needs (or not), shuffling when none.</summary>
    static GameObject Slot(bool needed)
    {
        // Up to ten shuffles are tried before giving up.
        for (int k = 0; k < 10; k++)
        {
            var needs = Gc.ingEachCustomerList[Gc.currentCustIndex].Where(d => d.Values.First() > 0).Select(d => d.Keys.First()).ToList();
            // Only slots with an enabled collider can be tapped. needed false finds a wrong
            // ingredient, and one whose remaining count is zero also counts as wrong.
            var slot = Gc.ingredientList.FirstOrDefault(s => s.GetComponent<BoxCollider2D>().enabled && needs.Contains(s.GetComponent<Ingredient>().ingredientData) == needed);
            if (slot != null) return slot;
            Host.Click("Shuffle Button");
            Host.Wait(0.3f);
        }
        throw new InvalidOperationException("no such slot");
    }

    static void Tap(GameObject slot)
    {
        Host.Touch(slot);
        Host.Wait(0.4f);
    }

    /// <summary>Fills the selected customer's order (Play.ServeCurrent goes on with the next ones); returns the patience fraction at the last tap.</summary>
    static float ServeOne()
    {
        var customer = Gc.choosenCustomer;
        float fraction = 0;
        while (Gc.currentCustomerList.Contains(customer.gameObject))
        {
            // The fraction is taken before each tap, so the value returned is the one at the final
            // tap, which is what the score tier uses.
            fraction = customer.patienceTime / customer.patience;
            Tap(Slot(true));
        }
        return fraction;
    }

    [Fact]
    public void EnteringStageOneLoadsItsBundleBuildsTheBoardAndStartsTheRound()
    {
        Game.StartOnHome();
        Assert.True(Host.Click("Stage 1"));
        Host.Wait(0.5f);
        Assert.True(Host.Click("Play Stage Button"));
        Assert.NotNull(Host.FindActive("Loading Screen"));
        Until(() => UnityEngine.Object.FindObjectOfType<SceneLoaderObserver>()?.SceneReady == true, 3);
        Until(() => Host.FindActive("Loading Screen") == null, 1);

        // Stage 1 as shipped runs 59 seconds, needs 500 points and sends groups of at most 2.
        Assert.Equal((59, 500, 2), (Gc.gameDuration, Gc.goalScore, Gc.maxAmountGroup));
        var arrow = UnityEngine.Object.FindObjectOfType<ClockUI>().transform.GetChild(0).GetComponent<Animator>();
        Assert.True(arrow.GetBool("isPlaying"));
        // The clock arrow's animator plays at a speed of 1/60.
        Assert.Equal(1f / 60, arrow.speed, 4);
        // The default screen shape leaves the gameplay area at full scale; other shapes shrink it,
        // as the theory below shows.
        Assert.Equal(1f, Gc.gameplayArea.transform.localScale.x);
        Assert.Contains(AssetBundle.GetAllLoadedAssetBundles(), b => b.name == "sprite-bundle");
        Assert.Equal("Cart - Cart001", Gc.character.transform.Find("Cart").GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal("Cart - Wheel001", Gc.character.transform.Find("Cart/Wheel").GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal(new[] { "Meatball", "Noodle", "Celery", "Tofu" }, Gc.ingredientDataList.Select(i => i.ingName));
        // The board always has 16 slots, named from 1, and each shows one of the stage's
        // ingredients.
        Assert.Equal(Enumerable.Range(1, 16).Select(i => "Ingredient " + i), Gc.ingredientList.Select(s => s.name));
        Assert.All(Gc.ingredientList, s => Assert.Contains(s.GetComponent<SpriteRenderer>().sprite.name, Scenes.Stages[0].ingredientDataList));
        var backgrounds = UnityEngine.Object.FindObjectOfType<BackgroundController>().backgroundList;
        Assert.Equal(new[] { "Background - Street", "Background - Park", "Background - Park" }, backgrounds.Select(b => b.GetComponent<SpriteRenderer>().sprite.name));
        Assert.NotNull(Gc.character.transform.Find("Particle - Walk"));
        Assert.Equal("Particle Canvas", Host.FindActive("UIParticle - Coin").transform.parent.name);

        Assert.Equal(State.WALKING, Gc.gameplayState);
        Until(() => Gc.gameplayState == State.SELLING, 5);
        Assert.InRange(Gc.currentCustomerList.Count, 1, 2);
        Host.Wait(1.1f);
        // Once it has walked in, the front customer stands at x = 2.
        Assert.Equal(2f, Cust(0).transform.position.x, 2);
        Assert.Empty(Host.Errors);
    }

    [Theory]
    [InlineData(1200, 0.95f)]
    [InlineData(1280, 0.9f)]
    public void OtherScreenShapesLoadTheirOwnBundle(int width, float scale)
    {
        // With height fixed at 1920, a width of 1200 scales the area to 0.95 and 1280 to 0.9.
        Game.Start(Game.NewSave(), width, 1920, null, Game.Seen);
        Host.Click("Play Button");
        Host.Wait(1f);
        Play.EnterStage(0);
        Assert.Equal(scale, Gc.gameplayArea.transform.localScale.x, 3);
        Assert.Equal(State.WALKING, Gc.gameplayState);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TheAssetLoaderLoadsAndInstantiatesAgainWhileTheManifestStaysLoaded()
    {
        Game.Boot(Game.NewSave());
        // Loading twice must succeed both times. Each pass instantiates one more Character, which
        // gives the count of 2.
        for (int i = 0; i < 2; i++)
        {
            Assert.Contains(AssetLoader.LoadAssetObjectsAsync("prefabs-bundle.16by9").Result, o => o.name == "Character");
            Assert.Equal("Character", AssetLoader.LoadAssetGameObjectAsync("prefabs-bundle.16by9", "Character").Result.name);
            AssetLoader.InstantiateAssetAsync("prefabs-bundle.16by9", "Character");
        }
        Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<CharacterController>().Length);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void CustomersArriveWithAllowedDishesThinkAWhileAndAreChosenByTheirOrder()
    {
        // undecidePercentage 100 makes every customer undecided, and group 3 fills three of the
        // four queue places.
        StartStage(2, s => s.undecidePercentage = 100, group: 3);
        var stage = Scenes.Stages[2];
        Assert.Equal(3, Gc.currentCustomerList.Count);
        Assert.All(Gc.currentCustomerList.Select(c => c.GetComponent<Customer>().choosenDish), d =>
            Assert.True(d.stageID <= 2 && d.ingredientDataList.All(i => stage.ingredientDataList.Contains(i.ingName))));
        Host.Step();
        Assert.Equal(3, Gc.undecideCustomer.Count);
        // Question marks show on the three occupied places and not on the empty fourth; only the
        // selected customer shows its thinking panel.
        Assert.Equal(new[] { true, true, true, false }, Enumerable.Range(0, 4).Select(i => Order(i).Find("Question Mark").gameObject.activeSelf));
        Assert.True(Order(0).Find("Thinking Panel").gameObject.activeSelf);
        Assert.Null(Host.FindActive("Dish Icon"));

        // Clicking an empty place does nothing; clicking a waiting customer selects it even while
        // it is undecided.
        Assert.False(Host.Click(OrderButton(3)));
        Assert.True(Host.Click(OrderButton(2)));
        Assert.Equal(2, Gc.currentCustIndex);
        Assert.Same(Cust(2), Gc.choosenCustomer);
        Assert.True(Order(2).Find("Thinking Panel").gameObject.activeSelf);

        // The dish icon and recipe appear only after the selected customer has decided.
        Until(() => !Gc.undecideCustomer.Contains(Cust(2)), 10);
        Host.Step();
        Assert.False(Order(2).Find("Thinking Panel").gameObject.activeSelf || Order(2).Find("Question Mark").gameObject.activeSelf);
        var dish = Cust(2).choosenDish;
        Assert.Equal(dish.dishSprite.name, Host.FindActive("Dish Icon").GetComponent<Image>().sprite.name);
        Assert.Equal(dish.ingredientDataList[0].ingName, GameObject.Find("Recipe 0").transform.Find("Icon").GetComponent<Image>().sprite.name);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void PatienceDrainsForTheFirstThreeShowsInBandsAndTheImpatientLeaveAsTheQueueClosesUp()
    {
        // maxUndecideBatchCount 0 keeps everyone decided, so patience starts draining at once.
        StartStage(2, s => s.maxUndecideBatchCount = 0, group: 4);
        Host.Wait(1.5f);
        var c = Enumerable.Range(0, 4).Select(Cust).ToArray();
        // Only the first three drain; the fourth keeps its full patience until it moves up.
        Assert.All(c.Take(3), x => Assert.True(x.patienceTime < x.patience));
        Assert.Equal(c[3].patience, c[3].patienceTime);
        string face = "Face " + c[0].customerID + " - ";
        Assert.Equal(face + "Happy", Face(0));

        for (int i = 0; i < 10; i++) Tap(Slot(false));
        // The face turns Upset below 0.375 of patience, and only once the wrong-tap indicator has
        // cleared; it turns Angry below 0.2. The order panel's fill equals the same fraction.
        Until(() => !Order(0).Find("Wrong Indicator").gameObject.activeSelf && c[0].patienceTime / c[0].patience < 0.375f, 5);
        Host.Step();
        Assert.Equal(face + "Upset", Face(0));
        Assert.Equal(c[0].patienceTime / c[0].patience, Order(0).GetComponent<Image>().fillAmount, 2);
        Until(() => c[0].patienceTime / c[0].patience < 0.2f, 5);
        Host.Step();
        Assert.Equal(face + "Angry", Face(0));
        Assert.Equal(c[0].custSprites[3], c[0].GetComponent<SpriteRenderer>().sprite);

        Until(() => Gc.currentCustomerList.Count == 3, 8);
        Host.Wait(0.6f);
        Assert.False(c[0].gameObject.activeSelf);
        for (int i = 0; i < 3; i++)
        {
            Assert.Same(c[i + 1], Cust(i));
            Assert.Equal((i.ToString(), i), (c[i + 1].name, c[i + 1].currentQueueNumber));
            // The queue closes up at 0.84 apart: places 0, 1 and 2 sit at x = 2, 2.84 and 3.68.
            Assert.Equal(2f + 0.84f * i, c[i + 1].transform.position.x, 2);
        }
        Assert.True(c[3].patienceTime < c[3].patience);
        // When the selected customer leaves, the one now at the front is selected, and the freed
        // fourth place shows the empty sprite with its button disabled.
        Assert.Same(c[1], Gc.choosenCustomer);
        Assert.Equal("Customer - Empty", Face(3));
        Assert.False(OrderButton(3).interactable);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ServingFillsTheOrderScoresAndBringsTheNextCustomerForward()
    {
        StartStage(0, s => s.goalScore = 50, group: 2);
        var (first, second) = (Cust(0), Cust(1));
        Host.Step();
        // The gauge is refreshed by hand so it can be read before any serving.
        UIController.Instance.UpdateSatisfactionUI();
        Image Gauge(int i) => Order(i).Find("Satisfaction Gauge").GetComponent<Image>();
        // Only occupied places show a satisfaction gauge, which starts full.
        Assert.Equal((true, 1f, false), (Gauge(0).gameObject.activeSelf, Gauge(0).fillAmount, Gauge(2).gameObject.activeSelf));
        Assert.True(Host.Click("Shuffle Button"));
        Host.Wait(0.3f);
        // After a shuffle every needed ingredient is on the board, so each need can be matched.
        var needs = Gc.ingEachCustomerList[0].Select(d => (model: d.Keys.First(), count: d.Values.First())).ToList();
        Assert.All(needs, n => Assert.Contains(Gc.ingredientList, s => s.GetComponent<Ingredient>().ingredientData == n.model));

        Tap(Gc.ingredientList.First(s => s.GetComponent<Ingredient>().ingredientData == needs[0].model));
        int left = needs[0].count - 1;
        Assert.Equal(left, Gc.ingEachCustomerList[0][0].Values.First());
        // The count label is blank at 1 or less, and the icon hides once nothing of that
        // ingredient is left.
        Assert.Equal(left > 1 ? left.ToString() : "", GameObject.Find("Recipe 0").transform.Find("Count").GetComponent<Text>().text);
        Assert.Equal(left > 0, GameObject.Find("Recipe 0").transform.Find("Icon").gameObject.activeSelf);

        ServeOne();
        // A first serve at good patience earns 0.75 of the price, rounded; for example a price of
        // 40 earns 30.
        int earned = Mathf.RoundToInt(first.choosenDish.price * 0.75f);
        Assert.Equal(earned, Gc.score);
        Assert.Same(second, Gc.choosenCustomer);
        Assert.Equal(0, Gc.currentCustIndex);
        Host.Wait(0.5f);
        Assert.Equal(second.faceSprites[0].name, Face(0));
        Assert.Equal("Customer - Empty", Face(1));
        Assert.Equal(earned.ToString(), Text("Score Value"));
        // The progress bar is full, so this first serve already reached the goal of 50.
        Assert.Equal(1f, Host.FindActive("Progress Bar").GetComponent<Image>().fillAmount);

        ServeOne();
        // Past the goal, serving is halved, and a two-serve combo adds 20% of the halved amount.
        // For a price of 40: 0.75 × 0.5 gives 15, plus a rounded 3, which adds 18.
        int halved = Mathf.RoundToInt(second.choosenDish.price * 0.75f * 0.5f);
        Assert.Equal(earned + halved + Mathf.RoundToInt(0.2f * halved), Gc.score);
        Assert.Equal("2x", Text("Combo Text"));
        // With both customers of the group served, the round walks on to the next group.
        Assert.Equal(State.WALKING, Gc.gameplayState);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void WrongTapsCostPatienceBreakTheComboAndLowerTheTier()
    {
        StartStage(0, group: 2);
        Host.Touch(Slot(false));
        Host.Step();
        // The wrong-tap indicator shows two frames after the touch.
        Host.Step();
        Assert.True(Order(0).Find("Wrong Indicator").gameObject.activeSelf);
        Host.Wait(0.4f);
        // Both customers drained together, so the gap in their patience is exactly the penalty:
        // 1.5 per wrong tap.
        Assert.Equal(1.5f, Cust(1).patienceTime - Cust(0).patienceTime, 2);
        var need = Gc.ingEachCustomerList[0][0];
        var model = need.Keys.First();
        // The loop counts down to zero inclusive, so it makes one tap more than the need. The last
        // tap finds the count spent and is a second wrong tap, which doubles the gap to 3.
        for (int n = need[model]; n >= 0; n--)
        {
            for (int k = 0; k < 10 && !Gc.ingredientList.Any(s => s.GetComponent<Ingredient>().ingredientData == model && s.GetComponent<BoxCollider2D>().enabled); k++)
                Host.Click("Shuffle Button");
            Tap(Gc.ingredientList.First(s => s.GetComponent<Ingredient>().ingredientData == model && s.GetComponent<BoxCollider2D>().enabled));
        }
        Assert.Equal(2, Gc.wrongCountEachCust[0]);
        Assert.Equal(3f, Cust(1).patienceTime - Cust(0).patienceTime, 2);

        // The first call finishes customer 0's order and the second serves customer 1; the combo
        // still reaches 2x.
        ServeOne();
        ServeOne();
        Assert.Equal("2x", Text("Combo Text"));
        Until(() => Gc.gameplayState == State.SELLING, 6);
        var customer = Gc.choosenCustomer;
        while (customer.patienceTime / customer.patience > 0.34f) Tap(Slot(false));
        // The wrong taps have broken the combo.
        Assert.Equal("", Text("Combo Text"));
        int before = Gc.score;
        float fraction = ServeOne();
        // Served between 0.2 and 0.375 of patience, the middle tier pays 0.66 of the price.
        Assert.InRange(fraction, 0.2f, 0.375f);
        Assert.Equal(Mathf.RoundToInt(customer.choosenDish.price * 0.66f), Gc.score - before);

        // Served with almost no patience left (the wrong tap ends the combo): the lowest tier, half the price.
        Until(() => Gc.gameplayState == State.SELLING, 6);
        customer = Gc.choosenCustomer;
        // The wrong tap ends the combo, so the final serve gets no bonus.
        Tap(Slot(false));
        while (Gc.ingEachCustomerList[Gc.currentCustIndex].Sum(d => d.Values.First()) > 1) Tap(Slot(true));
        var last = Slot(true);
        // Once the score is past the goal, the lowest tier is halved again.
        float goal = Gc.score >= Gc.goalScore ? 0.5f : 1f;
        before = Gc.score;
        // Patience is set to 0.1 just before the last tap, which puts that serve in the lowest
        // band.
        customer.patienceTime = customer.patience * 0.1f;
        Tap(last);
        // For a price of 40 past the goal: 40 × 0.5 × 0.5 gives 10.
        Assert.Equal(Mathf.RoundToInt(customer.choosenDish.price * 0.5f * goal), Gc.score - before);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TheClockEndsTheRoundAndAWinPaysSavesAndUnlocksTheNextStage()
    {
        StartStage(0, s => { s.gameDuration = 15; s.goalScore = 200; });
        // The bytes are read before play so a changed file shows that the win saved.
        string file = Path.Combine(Application.persistentDataPath, "64617461");
        var saved = File.ReadAllBytes(file);
        while (Gc.gameplayState != State.END) Play.ServeCurrent(1);
        Host.Wait(2.5f);
        int score = Gc.score;
        Assert.True(score >= 200);
        Assert.Equal(("Level Cleared", "Score : " + score), (Text("Evaluation Text"), Text("Score Text")));
        // A win at or above the goal shows all three stars, and the clock arrow stops.
        Assert.Equal(3, GameObject.Find("Evaluation Dialog Panel").transform.Cast<Transform>().Count(t => t.name == "Star" && t.gameObject.activeSelf));
        Assert.False(UnityEngine.Object.FindObjectOfType<ClockUI>().transform.GetChild(0).GetComponent<Animator>().GetBool("isPlaying"));
        // A new player starts with 100 coins, as the loss below shows, and a win pays the score on
        // top of that.
        Assert.Equal((100 + score).ToString(), Text("Coin Text"));
        Assert.Equal(100 + score, Player.money);
        var model = Player.stageList.First(s => s.stageID == 0);
        Assert.Equal((score, 3), (model.highScore, model.starAmount));
        Assert.Equal((score, true), (Scenes.Stages[0].highScore, Scenes.Stages[0].dirty));
        Assert.Equal(1, Player.latestUnlockStageID);
        // The user save and the stage's high score are both updated, and the next stage is
        // unlocked.
        Assert.NotEqual(saved, File.ReadAllBytes(file));
        Assert.NotNull(Host.FindActive("Share Button"));
        // A win offers sharing but neither retry nor continue.
        Assert.Null(Host.FindActive("Retry Button") ?? Host.FindActive("Continue Button"));

        Assert.True(Host.Click("Home Button"));
        Host.Wait(1.5f);
        Assert.Equal("Home", Scene);
        Assert.False(UnityEngine.Object.FindObjectsOfType<Stage>().First(s => s.stageId == 1).isLock);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ReplayingAnOlderStageBelowItsBestKeepsTheBestAndUnlocksNothing()
    {
        StartStage(0, s => { s.gameDuration = 8; s.goalScore = 50; }, prepare: u =>
        {
            u.latestUnlockStageID = 1;
            // A saved best of 5000 with 3 stars is far above anything this short round can score.
            u.stageList.Add(new StageModel { stageID = 0, highScore = 5000, starAmount = 3 });
        });
        Assert.True(Play.ServeCurrent());
        Lose();
        Assert.Equal("Level Cleared", Text("Evaluation Text"));
        Assert.Equal(100 + Gc.score, Player.money);
        var model = Player.stageList.Single(s => s.stageID == 0);
        Assert.Equal((5000, 3), (model.highScore, model.starAmount));
        // A score below the best leaves the stage record unchanged and not dirty, and unlocks
        // nothing more.
        Assert.False(Scenes.Stages[0].dirty);
        Assert.Equal(1, Player.latestUnlockStageID);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ALossOffersContinueOnceAndGemsResumeWithThreeQuartersOfTheTime()
    {
        StartStage(0, s => s.gameDuration = 8);
        // With the default goal of 500 and no serving, 8 seconds always end in a loss.
        Lose();
        Assert.Equal("Level Failed", Text("Evaluation Text"));
        Assert.Null(Host.FindActive("Share Button"));
        Assert.NotNull(Host.FindActive("Retry Button"));
        // A loss pays nothing and unlocks nothing.
        Assert.Equal((100, 0), (Player.money, Player.latestUnlockStageID));

        Assert.True(Host.Click("Continue Button"));
        Host.Wait(0.6f);
        Assert.True(Host.Click("Continue Gem Button"));
        // The gem continue charges gems; 1 gem is left afterwards.
        Assert.Equal(1, Player.premiumMoney);
        Assert.Null(Host.FindActive("Evaluation Panel"));
        Host.Wait(2.1f);
        // After the resume walk, the clock reads 5.
        Assert.Equal((State.WALKING, 5), (Gc.gameplayState, Gc.gameDuration));
        Assert.Null(Host.FindActive("Continue Panel"));
        Until(() => Gc.gameplayState == State.SELLING, 5);
        Lose();
        Assert.Equal("Level Failed", Text("Evaluation Text"));
        // Continue is offered once per round, so the second loss has no continue button.
        Assert.Null(Host.FindActive("Continue Button"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ContinueByAdIsFreeTwiceThenWaitsAndSkippedOrFailedAdsBringThePanelBack()
    {
        // With a single gem the gem continue cannot be paid, so it opens the shop instead and
        // charges nothing.
        StartStage(0, s => s.gameDuration = 3, prepare: u => u.premiumMoney = 1, sell: false);
        Lose();
        Host.Click("Continue Button");
        Host.Wait(0.6f);
        Assert.True(Host.Click("Continue Gem Button"));
        Host.Step();
        Assert.Equal(1, Player.premiumMoney);
        Assert.NotNull(Host.FindActive("Shop Window"));
        Host.Key(KeyCode.Escape);
        Host.Wait(0.6f);
        // A skipped or failed ad shows its modal and leaves the evaluation panel up, and neither
        // counts as a free continue.
        foreach (var (result, title) in new[] { (ShowResult.Skipped, "Video Skipped"), (ShowResult.Failed, "Error") })
        {
            Advertisement.NextResult = result;
            Assert.True(Host.Click("Continue Ads Button"));
            Host.Wait(0.6f);
            Assert.Equal(title, Text("Modal Title"));
            Assert.NotNull(Host.FindActive("Evaluation Panel"));
            Assert.True(Host.Click("Button 1"));
            Host.Wait(0.5f);
            Assert.True(Host.Click("Continue Button"));
            Host.Wait(0.6f);
        }
        // Each successful ad raises FreeTurnCount in PlayerPrefs. Going Home and entering again is
        // needed because continue is offered only once per round.
        for (int free = 1; free <= 2; free++)
        {
            Assert.True(Host.Click("Continue Ads Button"));
            Host.Wait(2.1f);
            Assert.Equal((State.WALKING, free), (Gc.gameplayState, PlayerPrefs.GetInt("FreeTurnCount")));
            Lose();
            Assert.True(Host.Click("Home Button"));
            Host.Wait(1f);
            Play.EnterStage(0);
            Lose();
            Host.Click("Continue Button");
            Host.Wait(0.6f);
        }
        // The third ad continue is refused with a 120-minute wait, and no ad is shown.
        Assert.True(Host.Click("Continue Ads Button"));
        Host.Wait(0.5f);
        Assert.Equal("Please Wait", Text("Modal Title"));
        Assert.Contains("120 minute(s)", Text("Modal Question"));
        // Four rewarded videos were shown: the skipped one, the failed one and the two free
        // continues.
        Assert.Equal(4, Advertisement.Shown.Count(p => p == "rewardedVideo"));
        Assert.Equal(State.END, Gc.gameplayState);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void PauseStopsTimeAndSoundResumeRestoresTheRoundAndQuitAsksFirst()
    {
        StartStage(0);
        Assert.True(TheSoundManager.Instance.BGM.isPlaying);
        Assert.True(Host.Click("Pause Button"));
        int clock = Gc.gameDuration;
        float patience = Cust(0).patienceTime;
        // Taps during the pause are ignored; the slot's collider stays enabled.
        Host.Touch(Gc.ingredientList[0]);
        Host.Wait(2f);
        // Pausing sets the time scale to 0 and the state to START, so the clock and patience hold
        // their values.
        Assert.Equal((0f, State.START), (Time.timeScale, Gc.gameplayState));
        Assert.Equal((clock, patience), (Gc.gameDuration, Cust(0).patienceTime));
        Assert.False(TheSoundManager.Instance.BGM.isPlaying);
        Assert.True(Gc.ingredientList[0].GetComponent<BoxCollider2D>().enabled);
        Assert.NotNull(Host.FindActive("Pause Panel"));

        Assert.True(Host.Click("Resume Button"));
        Host.Wait(1f);
        Assert.Equal((1f, State.SELLING), (Time.timeScale, Gc.gameplayState));
        Assert.True(TheSoundManager.Instance.BGM.isPlaying && Cust(0).patienceTime < patience);
        Assert.True(Host.Click("Pause Button"));
        Host.Wait(0.6f);
        // Escape on the pause panel resumes the round just as the Resume button does.
        Host.Key(KeyCode.Escape);
        Host.Wait(0.6f);
        Assert.Equal((1f, State.SELLING), (Time.timeScale, Gc.gameplayState));
        Assert.Null(Host.FindActive("Pause Panel"));

        Assert.True(Host.Click("Pause Button"));
        Host.Wait(0.6f);
        Assert.True(Host.Click("Quit Button"));
        Host.Step();
        // Quitting first asks, and the scene stays Gameplay until the player confirms.
        Assert.Equal(("Are you sure you want to exit?", "Gameplay"), (Text("Modal Question"), Scene));
        Assert.True(Host.Click("Button 1"));
        Host.Wait(1f);
        // Leaving restores the time scale to 1.
        Assert.Equal(("Home", 1f), (Scene, Time.timeScale));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void RestartAsksThenReloadsTheStageButWithoutEnergyOffersMoreLives()
    {
        StartStage(0);
        Assert.True(Play.ServeCurrent());
        // Restarting reloads the scene, so a new GameController instance is expected.
        var old = Gc;
        Assert.True(Host.Click("Pause Button"));
        Host.Wait(0.6f);
        Assert.True(Host.Click("Restart Button"));
        Host.Step();
        Assert.Equal("Are you sure you want to restart?", Text("Modal Question"));
        Assert.True(Host.Click("Button 1"));
        Host.Wait(1.5f);
        Assert.NotSame(old, Gc);
        Assert.Equal(("Gameplay", 0, 500, 1f), (Scene, Gc.score, Gc.goalScore, Time.timeScale));
        Until(() => Gc.gameplayState == State.SELLING, 5);

        // With no energy, confirming the restart shows the Get More Life panel and keeps the
        // current round.
        Player.energy = 0;
        var current = Gc;
        Assert.True(Host.Click("Pause Button"));
        Host.Wait(0.6f);
        Assert.True(Host.Click("Restart Button"));
        Host.Step();
        Assert.True(Host.Click("Button 1"));
        Host.Wait(1f);
        Assert.NotNull(Host.FindActive("Get More Life Panel"));
        Assert.Same(current, Gc);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void BackgroundsScrollAndRecycleWhileTheChefWalksThenCooksAndParticlesPlay()
    {
        Game.StartOnHome();
        // With Play On Awake off, only Play starts a spawned copy of the tap particle.
        GameManager.Instance.GetComponent<ParticleManager>().particleList.First(p => p.name == "Particle - Ingredient").GetComponent<ParticleSystem>().playOnAwake = false;
        Play.EnterStage(0);
        var bg = UnityEngine.Object.FindObjectOfType<BackgroundController>();
        // A speed of 20 makes the tiles move and recycle within the fact's time limits.
        bg.speed = 20;
        var tiles = bg.backgroundList.ToList();
        var chef = Gc.character.transform.GetChild(0);
        var cart = Gc.character.transform.Find("Cart").GetComponent<Animator>();
        ParticleSystem Particle(string name) => Gc.character.transform.Find(name).GetComponent<ParticleSystem>();
        float x = tiles[2].transform.position.x;
        Host.Wait(0.2f);
        Assert.True(tiles[2].transform.position.x < x);
        Assert.True(chef.GetComponent<Animator>().GetBool("isWalking") && cart.GetBool("isMoving") && Particle("Particle - Walk").isPlaying);
        // Loops until the first tile has been recycled, at which point the old second tile fills
        // the third place. Any selling group is served on the way so the round keeps walking.
        for (float t = 0; bg.backgroundList[2] != tiles[1]; t += 0.2f)
        {
            Assert.True(t < 20, "no recycling");
            while (Gc.gameplayState == State.SELLING) Play.ServeCurrent();
            Host.Wait(0.2f);
        }
        // A recycled tile is placed 20 units after the one before it, shows the street background
        // and is loopable.
        Assert.Equal(tiles[0].transform.position.x + 20, tiles[1].transform.position.x, 2);
        Assert.Equal("Background - Street", tiles[1].GetComponent<SpriteRenderer>().sprite.name);
        Assert.True(tiles[1].GetComponent<BackgroundScroller>().loopable);

        while (Gc.gameplayState == State.SELLING) Play.ServeCurrent();
        Until(() => Gc.gameplayState == State.SELLING, 6);
        Host.Wait(1.6f);
        // During selling the backgrounds stop; the chef cooks at local x = 1.75 and the cart
        // stops.
        float stopped = tiles[0].transform.position.x;
        Host.Wait(0.2f);
        Assert.Equal(stopped, tiles[0].transform.position.x);
        Assert.True(chef.GetComponent<Animator>().GetBool("isCooking") && !cart.GetBool("isMoving"));
        Assert.Equal(1.75f, chef.localPosition.x, 2);
        Assert.True(Particle("Particle - Cook").isPlaying);

        var slot = Slot(true);
        Host.Touch(slot);
        Host.Step();
        var spark = UnityEngine.Object.FindObjectsOfType<ParticleSystem>().Single(p => p.name == "Particle - Ingredient" && p.isPlaying);
        // The tap particle appears 0.2 in front of the slot on z, then is deactivated within 1.1
        // seconds.
        Assert.Equal(slot.transform.position + new Vector3(0, 0, 0.2f), spark.transform.position);
        Host.Wait(1.1f);
        Assert.False(spark.gameObject.activeSelf);

        // Leaving the cook pose shrinks and grows the chef once; then it walks at full size.
        while (Gc.gameplayState == State.SELLING) Play.ServeCurrent();
        Until(() => chef.GetComponent<Animator>().GetBool("isWalking"), 2);
        // For twenty frames of walking, the chef stays at full size.
        for (int i = 0; i < 20; i++, Host.Step()) Assert.Equal(1f, chef.localScale.x);
        Assert.Empty(Host.Errors);
    }
}
