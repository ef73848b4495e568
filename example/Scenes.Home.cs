// Scene 1, Home: the title screen, the stage map, the stage windows, shop and booster cards, settings,
// leaderboard, daily bonus, encyclopedia, tutorials, inventory and the small UI scripts.
using System.Collections.Generic;
using System.Linq;
using Assets.Demo.Scripts;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Builds scene 1. The managers, canvas and shop are made first, so the title screen, menu and
    /// later sections can bind their buttons to them. The remaining sections then follow, with the
    /// map built last.
    /// </summary>
    static void Home()
    {
        // Only Home passes true to Camera, and its Camera component is handed to the canvas.
        var camera = Camera(true).GetComponent<Camera>();
        Obj("Player Photo", tag: "PlayerPhoto").Add<SpriteRenderer>();
        Obj("Scene Tutorial Manager").Add<SceneTutorialManager>();

        var managers = Obj("Home Manager");
        var home = managers.Add<HomeManager>();
        var fb = managers.Add<FBLogButton>();
        var privacy = managers.Add<PrivacyPolicyButton>();
        var social = Obj("Social Links").Add<AdsBanner>();
        var canvas = Canvas("Home Canvas", camera);
        var shop = Shop();

        // Title screen
        home.TitleScreenCanvas = UI("Title Canvas", canvas, 0, 0, 1080, 1920);
        home.TitleScreen = UI("Title Screen", home.TitleScreenCanvas, 0, 0, 1080, 1920);
        var intro = home.TitleScreen.Add<PlayButtonAnimation>();
        Label("Title Text", home.TitleScreen, "Title", 0, 300);
        // The Play button starts non-interactable with its Animator disabled. Both it and the
        // Facebook button are held by the PlayButtonAnimation.
        var play = Btn("Play Button", home.TitleScreen, 0, -300, home, "CloseTitleScreen");
        play.interactable = false;
        play.gameObject.Add<Animator>().enabled = false;
        intro.PlayButton = play.gameObject;
        intro.FacebookButton = UI("Facebook Button", home.TitleScreen, 0, -450);
        Btn("Title Login Button", intro.FacebookButton, 0, 0, fb, "Login").interactable = false;

        // Home buttons
        var menu = UI("Menu", canvas, 0, -800, 1080, 200);
        // The offer button uses a MultiImageButton on its own image instead of Btn. It calls
        // ShowPremiumOffer and carries a badge child.
        var offerButton = Img("Offer Button", menu, "Button - Offer", -450, 0, 160, 80);
        var multi = offerButton.gameObject.Add<MultiImageButton>();
        multi.targetGraphic = offerButton;
        multi.onClick.AddPersistentListener(home, "ShowPremiumOffer");
        Img("Offer Badge", offerButton.gameObject, "Badge", 50, 30, 40, 40);
        Btn("Baksopedia Button", menu, -270, 0, home, "ShowBaksopedia");
        Btn("Shop Button", menu, -90, 0, shop, "ShowShop");
        // Login and Logout share position (90, 0). Both call the one FBLogButton, and FBButton
        // holds them as button and buttonChange.
        var login = Btn("Login Button", menu, 90, 0, fb, "Login");
        var logout = Btn("Logout Button", menu, 90, 0, fb, "Logout");
        // On the menu, which stays active, so it sees both login and logout and swaps the two back.
        var fbButton = menu.Add<FBButton>();
        fbButton.button = login.gameObject;
        fbButton.buttonChange = logout.gameObject;
        Btn("Privacy Button", menu, 270, 0, privacy, "OpenPrivacyPolicy");
        Btn("Facebook Page Button", menu, 450, 60, social, "LinkToFb");
        Btn("Instagram Button", menu, 450, 0, social, "LinkToIg");
        Btn("Twitter Button", menu, 450, -60, social, "LinkToTwitter");
        // Three language buttons sit at x -300, 0 and 300, at y 700 on the canvas, each carrying
        // its language name.
        foreach (var (language, x) in new[] { ("English", -300f), ("Indonesian", 0f), ("Japanese", 300f) })
            Btn(language + " Button", canvas, x, 700).gameObject.Add<LanguageButton>().Language = language;

        StageWindows(home, canvas);
        Settings(canvas, menu);
        Leaderboard(canvas, menu, fb);
        DailyBonus(canvas, menu);
        Tutorials(canvas, menu);
        Inventory(canvas);
        SmallScripts(canvas);
        Map(home);
    }

    static void StageWindows(HomeManager home, GameObject canvas)
    {
        home.StarSprite = S("Star");
        home.BlackStarSprite = S("Star - Black");
        home.StageDetailObject = UI("Stage Detail", canvas, active: false);
        Window(home.StageDetailObject);
        var dialog = Img("Stage Dialog Panel", home.StageDetailObject, "Panel", 0, 200, 800, 700).gameObject;
        home.TitleText = Label("Stage Title Text", dialog, "", 0, 250);
        home.GoalText = Label("Goal Text", dialog, "", 0, 150);
        home.HardLevelText = Label("Hard Level Text", dialog, "Hard Level", 0, 80);
        home.Stars = Enumerable.Range(1, 3).Select(i => Img("Detail Star " + i, dialog, "Star - Black", -200 + 100 * i, 0, 80, 80).gameObject).ToList();
        home.PlayButton = Btn("Play Stage Button", dialog, 120, -250);
        home.CloseButton = Btn("Close Stage Button", dialog, -120, -250);
        var boosterPanel = UI("Booster Panel", home.StageDetailObject, 0, -400, 800, 300);
        // One card per booster: card i gets UnlockStageId i and sits at x -250 + 250i. Its item
        // asset has id 100 + i and premium price 2. The check button starts inactive.
        for (int i = 0; i < Boosters.Count; i++)
        {
            var card = UI(Boosters[i].boosterName + " Card", boosterPanel, -250 + 250 * i, 0, 200, 250).Add<BoosterDetailUI>();
            card.Data = Boosters[i];
            card.UnlockStageId = i;
            card.CountText = Label("Count Text", card.gameObject, "", 0, -100);
            card.BoosterButton = Btn(Boosters[i].boosterName + " Button", card.gameObject, 0, 0);
            card.CheckButton = Btn(Boosters[i].boosterName + " Check", card.gameObject, 60, 60, active: false);
            card.PlusButton = Img(Boosters[i].boosterName + " Plus", card.gameObject, "Plus", -60, 60, 40, 40).gameObject;
            card.BoosterItem = ItemAsset(Boosters[i].boosterName, 100 + i, premiumPrice: 2);
        }

        // The stage purchase window shows the price and money. The field name CloseOpenStegeButton
        // is used as declared.
        home.OpenStageDetail = UI("Open Stage", canvas, active: false);
        Window(home.OpenStageDetail);
        var open = Img("Stage Dialog Panel", home.OpenStageDetail, "Panel", 0, 1503, 700, 500).gameObject;
        home.PriceText = Label("Price Text", open, "", 0, 100);
        home.MoneyText = Label("Money Text", open, "", 0, 0);
        home.PayButton = Btn("Pay Button", open, 120, -150);
        home.CloseOpenStegeButton = Btn("Close Open Stage Button", open, -120, -150);

        home.Offer = UI("Premium Offer", canvas, active: false);
        Window(home.Offer);
        home.Offer.Add<BringToFront>();
        var offer = Img("Offer Dialog Panel", home.Offer, "Premium Offer", 0, 1503, 700, 900).gameObject;
        home.OfferCloseButton = Btn("Close Offer Button", offer, 0, -350);

        home.Baksopedia = UI("Baksopedia", canvas, active: false);
        Window(home.Baksopedia);
        var pedia = Img("Baksopedia Dialog Panel", home.Baksopedia, "Panel", 0, 1503, 900, 1200).gameObject;
        home.DefaultDescriptionSprite = S("Description - Default");
        home.DescriptionImage = Img("Description Image", pedia, "Description - Default", 0, 300, 600, 300);
        string[] entries = { "Meatball", "Tofu", "Chili" };
        // Entries unlock at stages 0, 2 and 4 (2*i). All three share home.DescriptionImage and
        // carry one description sprite for each of English, Indonesian and Japanese.
        for (int i = 0; i < entries.Length; i++)
        {
            var entry = Img(entries[i] + " Entry", pedia, null, -200 + 200 * i, -100).gameObject.Add<BaksopediaButton>();
            entry.gameObject.Add<Button>();
            entry.UnlockStageId = 2 * i;
            entry.IngIcon = S("Icon - " + entries[i]);
            entry.LockIngIcon = S("Icon - Locked");
            entry.DescriptionImage = home.DescriptionImage;
            entry.DescriptionSpriteEng = S("Description - " + entries[i] + " - English");
            entry.DescriptionSpriteInd = S("Description - " + entries[i] + " - Indonesian");
            entry.DescriptionSpriteJap = S("Description - " + entries[i] + " - Japanese");
        }
        home.BaksopediaCloseButton = Btn("Close Baksopedia Button", pedia, 0, -500);
    }

    /// <summary>
    /// Returns an inactive panel whose PanelToFront keeps the object that Window returned. The
    /// dialog's name swaps every "Panel" for "Dialog", so "Setting Panel" gets "Setting Dialog".
    /// </summary>
    static GameObject Panel(string name, GameObject canvas, out GameObject dialog)
    {
        var panel = UI(name, canvas, active: false);
        var front = panel.Add<PanelToFront>();
        front.window = Window(panel);
        dialog = Img(name.Replace("Panel", "Dialog"), panel, "Panel", 0, 1433.8f, 800, 1000).gameObject;
        return panel;
    }

    /// <summary>
    /// The Setting button opens the panel with SetActive(true) directly. Closing goes through
    /// PanelToFront.CloseWindow instead.
    /// </summary>
    static void Settings(GameObject canvas, GameObject menu)
    {
        var panel = Panel("Setting Panel", canvas, out var dialog);
        Btn("Setting Button", menu, -450, 100, panel, "SetActive", true);
        foreach (var (name, y) in new[] { ("Music Toggle", 300f), ("Sfx Toggle", 150f), ("Notif Toggle", 0f) })
            SettingToggle(name, dialog, y);
        // Notif Setting shares the "SettingUI" tag with the toggles and slider.
        UI("Notif Setting", dialog, -300, 0, 100, 100, tag: "SettingUI");
        var volume = UI("Volume Setting", dialog, 0, -150, 500, 100);
        UI("Slider", volume, 0, 0, 400, 50, tag: "SettingUI").Add<Slider>();
        Btn("Close Setting Button", dialog, 0, -400, panel.GetComponent<PanelToFront>(), "CloseWindow");
    }

    /// <summary>SettingManager binds the setting; the Inspector shows the check on Background and hides it on Check Image.</summary>
    static void SettingToggle(string name, GameObject parent, float y)
    {
        // Background and Check Image share one spot. A Background click shows the check and
        // disables Background; a check click hides itself and re-enables Background. So after
        // either click only one of the two can be pressed.
        var toggle = UI(name, parent, 0, y, 300, 100, tag: "SettingUI");
        var background = Btn("Background", toggle, 0, 0);
        var check = Btn("Check Image", toggle, 0, 0);
        background.onClick.AddPersistentListener(check.gameObject, "SetActive", true);
        background.onClick.AddPersistentListener(background, "set_interactable", false);
        check.onClick.AddPersistentListener(check.gameObject, "SetActive", false);
        check.onClick.AddPersistentListener(background, "set_interactable", true);
    }

    static void Leaderboard(GameObject canvas, GameObject menu, FBLogButton fb)
    {
        // Not a PanelToFront, which closes on login: after its own login it shows the entries.
        var panel = UI("Leaderboard Panel", canvas, active: false);
        // The panel is opened and closed by SetActive from its two buttons. Its login button calls
        // the same FBLogButton as the menu.
        var dialog = Img("Leaderboard Dialog", panel, "Panel", 0, 0, 800, 1000).gameObject;
        Btn("Leaderboard Button", menu, -270, 100, panel, "SetActive", true);
        var leaderboard = panel.Add<Leaderboard>();
        leaderboard.LoginPanel = UI("Login Panel", dialog, 0, 350, 600, 200, false);
        Btn("Leaderboard Login Button", leaderboard.LoginPanel, 0, 0, fb, "Login");
        Label("Leaderboard Text", dialog, "", 0, 0);
        Btn("Close Leaderboard Button", dialog, 0, -400, panel, "SetActive", false);
    }

    /// <summary>
    /// The wheel lives on the dialog and is turned by Spin. The bonus button also carries an
    /// AdsButton bound to its own Image and a replacement sprite.
    /// </summary>
    static void DailyBonus(GameObject canvas, GameObject menu)
    {
        var bonus = Obj("Daily Bonus").Add<DailyBonus>();
        var dailyButton = Btn("Daily Bonus Button", menu, -90, 100, bonus, "ShowDailyBonus");
        var adsButton = dailyButton.gameObject.Add<AdsButton>();
        adsButton.adsImage = dailyButton.GetComponent<Image>();
        adsButton.SpriteReplacement = S("Button - Daily Bonus");
        bonus.DailyBonusPanel = UI("Daily Bonus Panel", canvas, active: false);
        Window(bonus.DailyBonusPanel);
        var dialog = Img("Fortune Dialog Panel", bonus.DailyBonusPanel, "Panel", 0, 1503, 900, 1000).gameObject;
        var wheel = dialog.Add<FortuneWheelManager>();
        // Eight bonus buttons are laid out in two rows of four: x = -300 + 200*((i - 1) % 4), with
        // y 200 for 1 to 4 and 0 for 5 to 8. For example, i = 6 gives (-100, 0).
        bonus.BonusButtons = Enumerable.Range(1, 8).Select(i => Btn("Bonus " + i, dialog, -300 + 200 * ((i - 1) % 4), i <= 4 ? 200 : 0)).ToList();
        bonus.BonusGem = 1;
        Btn("Spin Button", dialog, 0, -200, wheel, "TurnWheel");
        Btn("Close Daily Bonus Button", dialog, 0, -400, bonus, "HideDailyBonus");
    }

    static void Tutorials(GameObject canvas, GameObject menu)
    {
        // The home tutorial is a State tutorial with a two-second delay. Both of its panels and
        // its Next button start hidden.
        var homeTutorial = UI("Home Tutorial", canvas).Add<Tutorial>();
        homeTutorial.type = Tutorial.TutorialType.State;
        homeTutorial.TutorialCode = "Home Tutorial";
        homeTutorial.delay = 2f;
        homeTutorial.BlankScreen = UI("Blank Screen", homeTutorial.gameObject, 0, 0, 1080, 1920, false);
        homeTutorial.TutorialPanels = Enumerable.Range(1, 2).Select(i => Label("Home Tutorial Panel " + i, homeTutorial.gameObject, "Tap a stage to play it").gameObject).ToList();
        homeTutorial.TutorialPanels.ForEach(p => p.SetActive(false));
        homeTutorial.NextButton = Btn("Next Button", homeTutorial.gameObject, 0, -600, homeTutorial, "NextPanel", active: false).gameObject;

        // The help tutorial is a Window tutorial opened by the menu's Help Button. Page 1 starts
        // visible and page 2 hidden.
        var help = UI("Help Tutorial", canvas).Add<Tutorial>();
        help.type = Tutorial.TutorialType.Window;
        help.TutorialCode = "How To Play";
        help.delay = 0.5f;
        help.OpenButton = Btn("Help Button", menu, 270, 100);
        help.TutorialWindow = Img("Help Window", canvas, "Panel", 0, 1520, 800, 1000, false).gameObject;
        Window(help.TutorialWindow);
        help.illustration = Img("Illustration", help.TutorialWindow, null, 0, 200, 500, 400);
        help.TutorialPanels = Enumerable.Range(1, 2).Select(i => Label("Help Page " + i, help.TutorialWindow, "How to play, page " + i).gameObject).ToList();
        help.TutorialPanels[1].SetActive(false);
        help.NextButton = Btn("Help Next Button", help.TutorialWindow, 150, -400).gameObject;
        help.CloseButton = Btn("Help Close Button", help.TutorialWindow, -150, -400);
    }

    static void Inventory(GameObject canvas)
    {
        // Four bag slots sit at x -450, -300, -150 and 0 with ids 0 to 3. Two equip slots sit at x
        // 250 and 400 with ids 0 and 1. Ids restart for each type, so a slot is identified by its
        // type together with its id.
        var inventory = UI("Inventory", canvas, 0, -500, 1080, 300);
        Set(inventory.Add<InventoryManager>(), "itemPrefab", itemPrefab);
        for (int i = 0; i < 4; i++) InventorySlot("Bag Slot " + i, inventory, -450 + 150 * i, i, Slot.SlotType.INVENTORY);
        for (int i = 0; i < 2; i++) InventorySlot("Equip Slot " + i, inventory, 250 + 150 * i, i, Slot.SlotType.EQUIP);
    }

    static void InventorySlot(string name, GameObject parent, float x, int id, Slot.SlotType type)
    {
        var slot = Img(name, parent, "Slot", x, 0, 140, 140).gameObject.Add<Slot>();
        slot.slotID = id;
        slot.type = type;
    }

    /// <summary>Where the connection indicator rests, out of sight (InternetConnectionState slides it up).</summary>
    public const float IndicatorRestY = -1030.536f;

    static void SmallScripts(GameObject canvas)
    {
        // The indicator starts at IndicatorRestY and is tagged "ConnectionIndicator". Its Offline
        // Image child carries InternetConnectionState.
        var indicator = Img("Connection Indicator", canvas, "Online", 433.6989f, IndicatorRestY, 200, 100);
        indicator.tag = "ConnectionIndicator";
        Img("Offline Image", indicator.gameObject, "Offline").gameObject.Add<InternetConnectionState>();

        // Page 2 starts hidden. The Next button is a child of page 1 and calls ShowNextOnClick
        // with toHide page 1 and next page 2.
        var news = UI("News", canvas, -300, 500, 300, 200);
        var page1 = Label("News Page 1", news, "Welcome to the street!").gameObject;
        var page2 = Label("News Page 2", news, "New stages every week").gameObject;
        page2.SetActive(false);
        var next = page1.Add<ShowNextOnClick>();
        next.toHide = page1;
        next.next = page2;
        Btn("News Next Button", page1, 0, -60, next, "OnClick");

        // The On label starts hidden. The two buttons set Toggle.isOn to true or false through its
        // property setter.
        var toggle = UI("Demo Toggle", canvas, 300, 500, 100, 60);
        var demo = toggle.Add<DemoToggle>();
        toggle.Add<Toggle>();
        demo.on = Label("Toggle On", toggle, "On").gameObject;
        demo.off = Label("Toggle Off", toggle, "Off").gameObject;
        demo.on.SetActive(false);
        Btn("Demo Toggle On", toggle, 0, -60, toggle.GetComponent<Toggle>(), "set_isOn", true);
        Btn("Demo Toggle Off", toggle, 0, -120, toggle.GetComponent<Toggle>(), "set_isOn", false);

        var icons = UI("Icon Preview", canvas, 0, 400, 300, 100).Add<IconPreview>();
        icons.icons = new[] { S("Icon - Meatball"), S("Icon - Tofu"), S("Icon - Chili") };

    }

    static void Map(HomeManager home)
    {
        // The cards start before the player marker moves, so a newly unlocked stage's card pops up.
        var cards = Obj("Customer Cards");
        // Cards sit at y = 3 * stage, the same height as that stage's tile, so stage 4's card is
        // at y 12 beside "Stage 5". The description panels start at scale zero.
        int[] cardStages = { 0, 1, 4 };
        for (int i = 0; i < cardStages.Length; i++)
        {
            var card = Obj("Customer Card " + (i + 1), cards);
            card.transform.localPosition = new Vector3(-4, 3 * cardStages[i], 0);
            card.Add<SpriteRenderer>();
            var description = card.Add<CustomerDescription>();
            description.UnlockedStageId = cardStages[i];
            description.LockedSprite = S("Customer - Locked");
            description.UnlockedSprite = S("Customer " + (i + 1));
            Obj("Card Button", card).Add<Button>().onClick.AddPersistentListener(description, "ShowDescription");
            description.DescriptionPanel = UI("Customer Description " + (i + 1), card, 0, 2, 300, 200);
            description.DescriptionPanel.transform.localScale = Vector3.zero;
            Label("Customer Description Text", description.DescriptionPanel, "Customer " + (i + 1) + " likes meatballs");
        }
        var map = Obj("Map");
        var position = map.Add<PlayerPosition>();
        var tiles = new List<GameObject>();
        // Tiles alternate between x -2 for even i and 2 for odd i, rising 3 per stage. Each tile's
        // three stars start inactive, and a click passes its Stage to ShowDetail.
        for (int i = 0; i < Stages.Count; i++)
        {
            var tile = Obj("Stage " + (i + 1), map);
            tile.transform.localPosition = new Vector3(i % 2 == 0 ? -2 : 2, 3 * i, 0);
            tile.Add<SpriteRenderer>();
            var stage = tile.Add<Stage>();
            stage.StageData = Stages[i];
            stage.stageId = i;
            stage.LockSprite = S("Stage - Locked");
            stage.UnlockSprite = S("Stage - Unlocked");
            stage.Stars = Enumerable.Range(1, 3).Select(s => { var star = Obj("Star " + s, tile, active: false); star.Add<SpriteRenderer>().sprite = S("Star"); return star; }).ToList();
            Label("Number", tile);
            tile.Add<Button>().onClick.AddPersistentListener(home, "ShowDetail", stage);
            tiles.Add(tile);
        }
        position.Player = Obj("Player", map);
        position.Player.transform.localPosition = new Vector3(1.5f, 0, 0);
        position.Player.Add<SpriteRenderer>().sprite = S("Player");
        // The AspectRatioSetter is given the player marker as an item and the first stage tile as
        // an item with a sprite.
        var recorder = Obj("Aspect Recorder").Add<AspectRatioSetter>();
        recorder.aspectRatioData = aspectRatioSetting;
        recorder.items = new List<GameObject> { position.Player };
        recorder.itemsWithSprite = new List<GameObject> { tiles[0] };
    }
}
