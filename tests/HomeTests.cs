/*
 * Drives the Home scene end to end through Host: each fact boots a save through Game, clicks named
 * objects, presses Escape and waits simulated seconds, then checks active objects, texts, sprites
 * and the saved user. Every helper resolves objects through Host.FindActive, so a hidden or
 * destroyed object reads as null, and an Assert.Null means the window is closed or inactive. Click
 * fails with the object's name when nothing could be clicked. Every fact ends by requiring
 * Host.Errors to be empty, so an error logged anywhere in the flow fails it even when the visible
 * checks pass.
 */
using System.Linq;
using Lean.Localization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Issue 4: the Home screen's title, windows, status bar, map, stage detail, offers, tutorials.</summary>
public class HomeTests
{

    static GameObject Find(string name) => Host.FindActive(name);

    /// <summary>
    /// Yields null when the object is not active, which the Equal checks on modal texts rely on; an
    /// active object without a Text component throws instead.
    /// </summary>
    static string Text(string name) => Find(name)?.GetComponent<Text>().text;

    /// <summary>
    /// The name of the Image's sprite, or null when the object is absent or no sprite is set.
    /// </summary>
    static string Sprite(string name) => Find(name)?.GetComponent<Image>().sprite?.name;

    /// <summary>
    /// Escape is the back key; the default one-second wait lets a closing slide finish before the
    /// next check.
    /// </summary>
    static void Back(float wait = 1f)
    {
        Host.Key(KeyCode.Escape);
        Host.Wait(wait);
    }

    /// <summary>
    /// The name is the assertion message, so a failed click reports which object could not be
    /// clicked.
    /// </summary>
    static void Click(string name, float wait = 1f)
    {
        Assert.True(Host.Click(name), name);
        Host.Wait(wait);
    }

    /// <summary>
    /// True only while some AdsBanner has a Button, which is how the facts tell that the Home
    /// banner is showing.
    /// </summary>
    static bool Banner() => Object.FindObjectsOfType<AdsBanner>().Any(b => b.GetComponent<Button>() != null);

    /// <summary>
    /// Joins the labels of the active modal buttons in Button 1, 2, 3 order, skipping inactive
    /// ones; for example only Button 1 and Button 3 active gives "Yes No".
    /// </summary>
    static string ModalButtons() =>
        string.Join(" ", new[] { "Button 1", "Button 2", "Button 3" }.Where(n => Find(n) != null).Select(n => Find(n).GetComponentInChildren<Text>().text));

    [Fact]
    public void TitleShowsOnFirstHomeOnlyPlayClosesItAndBackReopensIt()
    {
        // The seen tutorials are added right after boot so that no tutorial opens over the title
        // while it is checked.
        Game.Boot(Game.NewSave());
        DataManager.activeUser.TutorialList.AddRange(Game.Seen);
        // Half a second in, Play is not yet clickable; one second later it is, its Animator runs
        // and the title login button works too.
        Host.Wait(0.5f);
        var play = Find("Play Button").GetComponent<Button>();
        Assert.False(play.interactable);
        Host.Wait(1f);
        Assert.True(play.interactable && play.GetComponent<Animator>().enabled && Find("Title Login Button").GetComponent<Button>().interactable);

        // Play hides the title canvas, switches to HOME and shows the banner; one Back reverses
        // all three.
        Click("Play Button");
        Assert.Equal(GameManager.GameState.HOME, GameManager.gameState);
        Assert.Null(Find("Title Canvas"));
        Assert.True(Banner());
        Back();
        Assert.Equal(GameManager.GameState.TITLE, GameManager.gameState);
        Assert.NotNull(Find("Title Canvas"));
        Assert.False(Banner());

        // Back while the title still shrinks: the close is cancelled.
        Click("Play Button", 0.2f);
        Back();
        Assert.NotNull(Find("Title Canvas"));
        // A scale of exactly one shows the shrink was undone, not just halted partway.
        Assert.Equal(Vector3.one, Find("Title Screen").transform.localScale);

        // Loading Home again keeps the title hidden, so the title only shows on the first Home.
        SceneLoader.Instance.LoadScene("Home");
        Host.Wait(1f);
        Assert.Null(Find("Title Canvas"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void BackClosesTheTopWindowFirstThenOpensTitleThenAsksToExit()
    {
        // The offer is opened with no wait and the encyclopedia is stacked over it, so the first
        // Back must close Baksopedia alone and leave Premium Offer open.
        Game.StartOnHome();
        Host.Click("Offer Button");
        Click("Baksopedia Button");
        Back();
        Assert.Null(Find("Baksopedia"));
        Assert.NotNull(Find("Premium Offer"));
        Back();
        Assert.Null(Find("Premium Offer"));
        Assert.Equal(GameManager.GameState.HOME, GameManager.gameState);

        // From HOME the first Back returns to the title and the second asks the exit question with
        // Yes and No.
        Back();
        Back(0.5f);
        Assert.Equal("Are you sure you want to exit?", Text("Modal Question"));
        Assert.Equal("Yes No", ModalButtons());
        // Back on the question dismisses it and the host keeps running; asked again, Yes on Button
        // 1 stops the host.
        Back(0.5f);
        Assert.Null(Find("Modal Panel"));
        Assert.True(Host.Running);
        Back(0.5f);
        Click("Button 1");
        Assert.False(Host.Running);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void MessageBoxModesAndTheShortCallsRunTheChosenAction()
    {
        Game.StartOnHome();
        var modal = ModalPanel.Instance;
        string chosen = null;
        // The three-argument call is a notice with one button.
        modal.MessageBox(null, "Congratulation", "You got daily bonus!");
        // Compares the title and the count of shown buttons in one tuple; the notice has exactly
        // one button.
        Assert.Equal(("Congratulation", 1), (Text("Modal Title"), ModalButtons().Split(' ').Length));
        Click("Button 1", 0.5f);
        Assert.Null(Find("Modal Panel"));

        // The eight-argument call without a type (the restart question) asks Yes or No; No sits on Button 3.
        modal.MessageBox(null, "Are you sure?", "Restart?", () => chosen = "restart", () => chosen = "no", null, null, false);
        Assert.Equal("Yes No", ModalButtons());
        Click("Button 3", 0.5f);
        Assert.Equal("no", chosen);
        // With a null No action, Button 1 still runs the Yes action.
        modal.MessageBox(null, "Are you sure?", "Restart?", () => chosen = "restart", null, null, null, false);
        Click("Button 1", 0.5f);
        Assert.Equal("restart", chosen);

        // The ninth argument names the mode; YesNoCancel shows three buttons, and Cancel sits on
        // Button 3.
        modal.MessageBox(null, "Title", "Question", () => chosen = "yes", () => chosen = "no", () => chosen = "cancel", null, false, "YesNoCancel");
        Assert.Equal("Yes No Cancel", ModalButtons());
        Click("Button 3", 0.5f);
        Assert.Equal("cancel", chosen);
        Assert.Null(Find("Modal Panel"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void StatusBarShowsTheWalletAndOffersLivesWhenEnergyIsOut()
    {
        // Energy is zeroed before Home loads, while coins and gems keep what the new save gives,
        // so the bar reads 100, 3 and 0.
        Game.StartOnHome(u => u.energy = 0);
        Assert.Equal(("100", "3", "0"), (Text("Coin Text"), Text("Gem Text"), Text("Energy Text")));
        // With no energy, a stage opens the life offer instead of its detail; Back and the close
        // button each dismiss it.
        Click("Stage 1");
        Assert.NotNull(Find("Get More Life Panel"));
        Assert.Null(Find("Stage Detail"));
        Back();
        Assert.Null(Find("Get More Life Panel"));
        Click("Stage 1");
        Click("Close Life Button");
        Assert.Null(Find("Get More Life Panel"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void MapUnlocksUpToTheNewestStageAndWalksThePlayerThereOnce()
    {
        // The save path is kept so the same save can be started again after Host.Quit.
        string save = Game.NewSave();
        Game.Start(save, prepare: u =>
        {
            // Stage id 1 is the newest unlocked one and stage id 0 already has 2 stars; the player
            // has not yet walked to the new stage.
            u.latestUnlockStageID = 1;
            u.stageList.Add(new StageModel { stageID = 0, starAmount = 2 });
        }, seen: Game.Seen);
        // Loading fills the user's list to 60 stages, though only one record was added.
        Assert.Equal(60, DataManager.activeUser.stageList.Count);
        var tiles = Object.FindObjectsOfType<Stage>().OrderBy(s => s.stageId).ToList();
        // Describes a tile as its lock state, number text, count of active stars and sprite name;
        // a locked tile shows an empty number.
        string Tile(int i) => (tiles[i].isLock ? "locked" : "open") + " '" + tiles[i].StageNumText.text + "' " +
            tiles[i].Stars.Count(s => s.activeSelf) + " " + tiles[i].GetComponent<SpriteRenderer>().sprite.name;
        Assert.Equal("open '1' 2 Stage - Unlocked", Tile(0));
        Assert.Equal("open '2' 0 Stage - Unlocked", Tile(1));
        Assert.Equal("locked '' 0 Stage - Locked", Tile(2));

        var player = GameObject.Find("Player").transform;
        var camera = Camera.main.transform;
        // At load the player still stands at stage id 0 although latestPlayerPosStageID is already
        // 1; within five seconds the player and the camera, kept at z -10, reach the new stage.
        Assert.Equal(new Vector3(-0.5f, 0, 0), player.position);
        Assert.Equal(1, DataManager.activeUser.latestPlayerPosStageID);
        Host.Wait(5f);
        Assert.Equal(new Vector3(3.5f, 3, 0), player.position);
        Assert.Equal(new Vector3(3.5f, 3, -10), camera.position);

        // The card of the new stage is unlocked and pops up; later ones stay locked.
        var cards = Object.FindObjectsOfType<CustomerDescription>().OrderBy(c => c.UnlockedStageId).ToList();
        // Sorted by unlock stage, the first two cards are unlocked and clickable, and only the
        // newest card's description panel is scaled open (x = 1).
        Assert.Equal(new[] { "Customer 1", "Customer 2", "Customer - Locked" }, cards.Select(c => c.GetComponent<SpriteRenderer>().sprite.name));
        Assert.Equal(new[] { true, true, false }, cards.Select(c => c.GetComponentInChildren<Button>().interactable));
        Assert.Equal(new[] { 0f, 1f, 0f }, cards.Select(c => c.DescriptionPanel.transform.localScale.x));

        // Restarting the same save puts the player at the new stage at once and pops no card, so
        // the walk and the popup happen only once per unlock.
        Host.Quit();
        Game.Start(save, seen: Game.Seen);
        Assert.Equal(new Vector3(3.5f, 3, 0), GameObject.Find("Player").transform.position);
        Host.Wait(5f);
        Assert.Equal(new Vector3(3.5f, 3, 0), GameObject.Find("Player").transform.position);
        Assert.All(Object.FindObjectsOfType<CustomerDescription>(), c => Assert.Equal(0f, c.DescriptionPanel.transform.localScale.x));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void StageDetailShowsGoalStarsAndHardTintAndPlayLoadsGameplay()
    {
        Game.StartOnHome(u =>
        {
            (u.latestUnlockStageID, u.latestPlayerPosStageID) = (9, 9);
            u.OpenStageList.Add("Stage9");
            u.stageList.Add(new StageModel { stageID = 0, starAmount = 2 });
        });
        Click("Stage 1");
        // Stage 1 shows its goal and two gold stars out of three, no hard text, and the status bar
        // hides while the detail is open.
        Assert.Equal(("Stage 1", "Goal: 275"), (Text("Stage Title Text"), Text("Goal Text")));
        Assert.Equal(new[] { "Star", "Star", "Star - Black" }, new[] { 1, 2, 3 }.Select(i => Sprite("Detail Star " + i)));
        Assert.Null(Find("Hard Level Text"));
        Assert.Null(Find("Status Bar"));
        Click("Close Stage Button");
        Assert.Null(Find("Stage Detail"));
        Assert.NotNull(Find("Status Bar"));

        // Stage 10 has no stars and shows the hard text, and its dialog panel takes the brown
        // tint.
        Click("Stage 10");
        Assert.Equal("Stage 10", Text("Stage Title Text"));
        Assert.Equal("Star - Black", Sprite("Detail Star 1"));
        Assert.NotNull(Find("Hard Level Text"));
        Assert.Equal(new Color(0.486f, 0.309f, 0f), Find("Stage Dialog Panel").GetComponent<Image>().color);
        Back();
        Assert.NotNull(Find("Status Bar"));

        // Stage 3 lies in the unlocked range but is missing from OpenStageList, so the pay window
        // opens instead of the detail.
        Click("Stage 3");
        Assert.NotNull(Find("Open Stage"));
        Assert.Null(Find("Stage Detail"));
        Back();
        // Stage 11 lies past latestUnlockStageID, so no WindowElement opens at all.
        Click("Stage 11");
        Assert.Equal("", string.Join(", ", Object.FindObjectsOfType<WindowElement>().Select(w => w.name)));

        Click("Stage 1", 0.5f);
        // Opening stage 1 after the hard stage sets the tint back to white.
        Assert.Equal(Color.white, Find("Stage Dialog Panel").GetComponent<Image>().color);
        // Play stores the chosen stage's data object itself and loads the Gameplay scene.
        Click("Play Stage Button", 2f);
        Assert.Same(Scenes.Stages[0], DataManager.choosenStageData);
        Assert.Equal("Gameplay", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void PayingOpensTheStageAndSavesAndTooFewCoinsAreRefused()
    {
        // Stages up to id 1 are unlocked, the player stands there and the wallet holds 1500,
        // against stage 2's price of 1000.
        Game.Start(Game.NewSave(), prepare: u => (u.latestUnlockStageID, u.latestPlayerPosStageID, u.money) = (1, 1, 1500), seen: Game.Seen);
        Click("Play Button");
        Click("Stage 2");
        Assert.Equal(("1000", "1500"), (Text("Price Text"), Text("Money Text")));
        // The coin text drops to 500 right away and reloading the user from disk shows 500 saved;
        // a second later "Stage1" is in OpenStageList and the pay window has given way to stage
        // 2's detail.
        Click("Pay Button", 0.1f);
        Assert.Equal("500", StatusManager.Instance.statusUI.CoinText.text);
        DataManager.Instance.LoadUser();
        Assert.Equal(500, DataManager.activeUser.money);
        Host.Wait(1f);
        Assert.Contains("Stage1", DataManager.activeUser.OpenStageList);
        Assert.Null(Find("Open Stage"));
        Assert.Equal("Stage 2", Text("Stage Title Text"));

        // A fresh Home with only 100 coins: paying is refused with a modal, and neither the money
        // nor OpenStageList changes.
        Game.StartOnHome(u => (u.latestUnlockStageID, u.latestPlayerPosStageID) = (1, 1));
        Click("Stage 2");
        Click("Pay Button");
        Assert.Equal("Not Enough Coin", Text("Modal Title"));
        Assert.Equal(100, DataManager.activeUser.money);
        Assert.DoesNotContain("Stage1", DataManager.activeUser.OpenStageList);
        Assert.NotNull(Find("Open Stage"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void OfferEncyclopediaAndLanguageButtons()
    {
        Game.StartOnHome();
        Click("Offer Button");
        var offer = Find("Premium Offer").transform;
        // The dialog has slid to the centre and the offer is the last sibling, so it draws above
        // the rest under its parent.
        Assert.Equal(Vector3.zero, Find("Offer Dialog Panel").transform.localPosition);
        Assert.Equal(offer.parent.childCount - 1, offer.GetSiblingIndex());
        Click("Close Offer Button");
        Assert.Null(Find("Premium Offer"));
        // For a premium member the same button opens no offer.
        DataManager.activeUser.premiumMember = true;
        Click("Offer Button");
        Assert.Null(Find("Premium Offer"));

        Click("Baksopedia Button");
        // Only the meatball entry is unlocked; tofu shows the locked icon and cannot be clicked.
        Assert.Equal(new[] { "Icon - Meatball", "Icon - Locked" }, new[] { Sprite("Meatball Entry"), Sprite("Tofu Entry") });
        Assert.False(Find("Tofu Entry").GetComponent<Button>().interactable);
        // These clicks wait zero seconds: the language switch and the description sprite change on
        // the click itself, and closing resets the description at once, while the window only
        // leaves after a second.
        Click("Japanese Button", 0);
        Assert.Equal("Japanese", LeanLocalization.CurrentLanguage);
        Click("Meatball Entry", 0);
        Assert.Equal("Description - Meatball - Japanese", Sprite("Description Image"));
        Click("Close Baksopedia Button", 0);
        Assert.Equal("Description - Default", Sprite("Description Image"));
        Host.Wait(1f);
        Assert.Null(Find("Baksopedia"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void StateTutorialPausesStepsAndIsRecordedAndWindowTutorialSlides()
    {
        string save = Game.NewSave();
        Game.Start(save);
        // A save with no seen tutorials first shows a blank screen; after 1.5 seconds the first
        // tutorial panel replaces it and time is frozen.
        Assert.NotNull(Find("Blank Screen"));
        Assert.Null(Find("Home Tutorial Panel 1"));
        Host.Wait(1.5f);
        Assert.Null(Find("Blank Screen"));
        Assert.NotNull(Find("Home Tutorial Panel 1"));
        Assert.Equal(0f, Time.timeScale);
        // No waits are used because timeScale is 0; the second Next closes the tutorial, sets time
        // back to 1 and saves "Home Tutorial".
        Click("Next Button", 0);
        Assert.Null(Find("Home Tutorial Panel 1"));
        Assert.NotNull(Find("Home Tutorial Panel 2"));
        Click("Next Button", 0);
        Assert.Null(Find("Home Tutorial"));
        Assert.Equal(1f, Time.timeScale);
        DataManager.Instance.LoadUser();
        Assert.Contains("Home Tutorial", DataManager.activeUser.TutorialList);

        Click("Play Button");
        // Enabled again, the window tutorial still wires each button once.
        var help = Find("Help Tutorial");
        // The off and on cycle runs the tutorial's enable step a second time before any button is
        // used.
        help.SetActive(false);
        help.SetActive(true);
        Host.Wait(1f);
        Click("Help Button");
        Assert.Equal(Vector3.zero, Find("Help Window").transform.localPosition);
        Assert.Equal("How To Play - English", Sprite("Illustration"));
        // One Next moves exactly one page, from page 1 to page 2.
        Click("Help Next Button", 0.6f);
        Assert.Null(Find("Help Page 1"));
        Assert.NotNull(Find("Help Page 2"));
        Click("Help Close Button");
        Assert.Null(Find("Help Window"));
        // Closing the help window saves "How To Play" to the tutorial list.
        DataManager.Instance.LoadUser();
        Assert.Contains("How To Play", DataManager.activeUser.TutorialList);

        // Starting the same save again shows no home tutorial and leaves time running.
        Host.Quit();
        Game.Start(save);
        Host.Wait(2f);
        Assert.Null(Find("Home Tutorial"));
        Assert.Equal(1f, Time.timeScale);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void PanelsSlideInAndCloseOnBackLoginOrLogoutAndSmallScriptsDoTheirPart()
    {
        Game.StartOnHome();
        Click("Setting Button");
        var panel = Find("Setting Panel").transform;
        // The setting panel is placed last among its siblings and its dialog slides to the centre.
        Assert.Equal(panel.parent.childCount - 1, panel.GetSiblingIndex());
        Assert.Equal(Vector3.zero, Find("Setting Dialog").transform.localPosition);
        Back();
        Assert.Null(Find("Setting Panel"));
        Click("Setting Button");
        // Login takes up to two seconds and closes the panel; logout closes it as well.
        Click("Login Button", 2f);
        Assert.True(NetworkManager.THIS.IsLoggedIn);
        Assert.Null(Find("Setting Panel"));
        Click("Setting Button");
        Click("Logout Button");
        Assert.Null(Find("Setting Panel"));

        // The news pager, demo toggle and icon preview change on the click itself, so no wait is
        // needed.
        Click("News Next Button", 0);
        Assert.Equal((false, true), (Find("News Page 1") != null, Find("News Page 2") != null));
        Click("Demo Toggle On", 0);
        Assert.Equal((true, false), (Find("Toggle On") != null, Find("Toggle Off") != null));
        Click("Demo Toggle Off", 0);
        Assert.Equal((false, true), (Find("Toggle On") != null, Find("Toggle Off") != null));
        var icons = Find("Icon Preview").transform;
        // The preview's children keep their order, each named iconN and showing the matching icon
        // sprite.
        Assert.Equal(new[] { "icon0 Icon - Meatball", "icon1 Icon - Tofu", "icon2 Icon - Chili" },
            Enumerable.Range(0, icons.childCount).Select(i => icons.GetChild(i).name + " " + icons.GetChild(i).GetComponent<Image>().sprite.name));
        Assert.Empty(Host.Errors);
    }
}
