// Scene 2, Gameplay, and the asset bundles it loads: the prefab bundle of each screen shape (gameplay
// area, character, customers with their dishes, backgrounds, ingredients), the shared sprite bundle
// and the manifest bundle "AssetBundles".
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Builds scene 2 in the scene's own objects. Buttons reach the shared GameController through
    /// persistent listeners, and the arguments baked in at build time select what each button does.
    /// </summary>
    static void Gameplay()
    {
        Camera(false);
        var canvas = Canvas("Gameplay Canvas", null);
        var clock = UI("Clock", canvas, 400, 800).Add<ClockUI>();
        UI("Clock Arrow", clock.gameObject).Add<Animator>();
        var recipe = UI("Dish Recipe Area", canvas, 0, 650, 800, 200);
        // The red overlay starts with alpha 0, so it is fully transparent until something changes
        // its color.
        Img("Wrong Indicator", recipe, "Red", 0, 0, 800, 200).color = new Color(1, 0, 0, 0);
        Img("Dish Icon", recipe, null, -300, 0);
        // Four recipe slots tagged "Recipe" sit at x -120, 20, 160 and 300, 140 apart. Each slot
        // has an Icon image and a Count label.
        for (int i = 0; i < 4; i++)
        {
            var slot = UI("Recipe " + i, recipe, -120 + 140 * i, 0, 120, 120, tag: "Recipe");
            Img("Icon", slot);
            Label("Count", slot, "", 40, -40);
        }
        var gameController = Obj("Gameplay Manager", tag: "GameplayManager");
        var controller = gameController.Add<GameController>();
        // Four order gauges named "0" to "3" sit at x -400, -130, 140 and 410. Each gauge's
        // customer icon button passes its own index i to ChooseCustomer, so gauge 2 selects
        // customer slot 2.
        for (int i = 0; i < 4; i++)
        {
            var order = Img(i.ToString(), canvas, "Order Gauge", -400 + 270 * i, 420, 250, 150).gameObject.Add<OrderUI>();
            order.defaultCustIcon = S("Customer - Empty");
            var icon = Img("Customer Icon", order.gameObject, "Customer - Empty", 0, 0, 100, 100);
            icon.tag = "CustomerButton";
            icon.gameObject.Add<Button>().onClick.AddPersistentListener(controller, "ChooseCustomer", i);
            Img("Wrong Indicator", order.gameObject, "Red", 0, 0, 250, 150, false);
            order.QuestionMark = Img("Question Mark", order.gameObject, "Question Mark", 80, 50, 40, 40, false).gameObject;
            order.ThinkingPanel = Img("Thinking Panel", order.gameObject, "Thinking", 0, 0, 200, 120, false).gameObject;
            // The satisfaction gauge is given to the OrderUI through Set by field name, not by
            // direct assignment like the other fields.
            Set(order, "satisfactionGauge", Img("Satisfaction Gauge", order.gameObject, "Satisfaction", 0, -60, 200, 20, false));
        }
        var combo = UI("Combo", canvas, -400, 800).Add<ComboUI>();
        combo.CountText = Label("Combo Text", combo.gameObject);
        var score = UI("Score", canvas, 0, 850, 600, 80).Add<ScoreUI>();
        score.ScoreText = Label("Score Value", score.gameObject, "", -200, 0);
        score.GoalFill = Img("Progress Bar", score.gameObject, "Progress", 100, 0, 400, 40);
        Btn("Shuffle Button", canvas, 400, -850, controller, "ShuffleIngredient");
        // Pause passes true to PauseGame and Resume passes false, so one method handles both
        // directions.
        Btn("Pause Button", canvas, -400, 880, controller, "PauseGame", true);
        UI("Particle Canvas", canvas, 0, 0, 1080, 1920);

        // The pause panel starts inactive and is opened only through the Pause Button's PauseGame
        // call.
        controller.PausePanel = UI("Pause Panel", canvas, active: false);
        Window(controller.PausePanel);
        var pause = Img("Pause Dialog Panel", controller.PausePanel, "Panel", 0, 1567, 800, 1000).gameObject;
        Btn("Resume Button", pause, 0, 300, controller, "PauseGame", false);
        // The strings "Quit", "Restart" and "Share" choose the confirmation. The evaluation dialog
        // passes the same strings, so its Home, Retry and Share buttons act like these.
        Btn("Quit Button", pause, -200, 150, controller, "PauseGameConfirmation", "Quit");
        Btn("Restart Button", pause, 0, 150, controller, "PauseGameConfirmation", "Restart");
        Btn("Pause Share Button", pause, 200, 150, controller, "PauseGameConfirmation", "Share");
        // Two toggles at y 0 and -120 are built by SettingToggle in the Home part, the same way as
        // in the Settings panel.
        foreach (var (name, y) in new[] { ("Music Toggle", 0f), ("Sfx Toggle", -120f) })
            SettingToggle(name, pause, y);
        var volume = UI("Volume Setting", pause, 0, -250, 500, 100);
        UI("Slider", volume, 0, 0, 400, 50, tag: "SettingUI").Add<Slider>();

        Evaluation(canvas, controller);
        var counter = UI("Booster Counter", canvas, 0, -700, 600, 80, tag: "BoosterCounter");
        // Three counters sit at x -200, 0 and 200 under the object tagged "BoosterCounter", each
        // with a child named Text.
        for (int i = 0; i < 3; i++) Label("Text", UI("Counter " + i, counter, -200 + 200 * i, 0, 80, 80));
        var duration = Img("Booster Duration", canvas, "Booster Duration", 0, -600, 400, 40);
        duration.tag = "BoosterIndicator";
        Label("Text", duration.gameObject);

        Obj("Scene Observer", tag: "SceneObserver").Add<SceneLoaderObserver>();
        Obj("Background", tag: "Background").Add<BackgroundController>();
        Obj("Scene Tutorial Manager").Add<SceneTutorialManager>();
        // Both tutorials are built the same way and differ only in their code, Next button name
        // and panel text.
        StateTutorial(canvas, "Gameplay Tutorial", "Tutorial Next Button", "Tap the ingredients of the order");
        StateTutorial(canvas, "Ice Tutorial", "Ice Next Button", "Tap the ice twice to break it");

        var ice = Obj("Ice Controller").Add<IceController>();
        // A 4 by 4 grid of ice blocks. x = -3 + 2*(i % 4) gives -3, -1, 1 and 3, and y = -2 - 2*(i
        // / 4) gives -2 to -8. For i = 5 the block is at (-1, -4, -1) in Row 1, named "Ice 05".
        // These are the positions of the ingredient slots in PrefabBundle, but at z -1 instead of
        // 0.
        for (int i = 0; i < 16; i++)
        {
            var block = Obj("Ice " + i.ToString("00"), ice.gameObject, "Ice");
            block.transform.localPosition = new Vector3(-3 + 2 * (i % 4), -2 - 2 * (i / 4), -1);
            block.Add<SpriteRenderer>();
            block.Add<BoxCollider2D>().size = new Vector2(1.8f, 1.8f);
            var obstacle = block.Add<IceObstacle>();
            obstacle.Row = i / 4;
            obstacle.IceBlockSprite = S("Ice");
            obstacle.IceCrackedSprite = S("Ice - Cracked");
        }

        var shelf = Obj("Booster Shelf").Add<BoosterShelf>();
        // Three boosters sit in a row at x -2, 0 and 2, at y -11 under the shelf.
        for (int i = 0; i < 3; i++)
        {
            var booster = Obj("Booster " + i, shelf.gameObject, "Booster");
            booster.transform.localPosition = new Vector3(-2 + 2 * i, -11, 0);
            booster.Add<SpriteRenderer>();
            booster.Add<BoxCollider2D>().size = new Vector2(1.5f, 1.5f);
            booster.Add<Booster>();
        }

        // The QueueManager is on the same object as the controller and is also stored in
        // controller.queueManager.
        controller.queueManager = gameController.Add<QueueManager>();
        gameController.Add<EventManager>();
        gameController.Add<PrefabsManager>();
        controller.customerListArea = Obj("Customer List Area");
        // Both children sit on the x axis of the Customer List Area: Arriving at 19.86 and Queue
        // at 13.86.
        Obj("Arriving", controller.customerListArea).transform.localPosition = new Vector3(19.86f, 0, 0);
        Obj("Queue", controller.customerListArea).transform.localPosition = new Vector3(13.86f, 0, 0);
        // First Slot has no parent, so its world position (2, 2, 0) is also its local position.
        controller.queueManager.firstSlot = Obj("First Slot").transform;
        controller.queueManager.firstSlot.position = new Vector3(2, 2, 0);
    }

    /// <summary>
    /// Makes an inactive State tutorial whose object name is also its TutorialCode. It has a
    /// one-second delay and is not shown directly. It has a single text panel that starts hidden,
    /// and a Next button that starts inactive and calls NextPanel.
    /// </summary>
    static void StateTutorial(GameObject canvas, string code, string next, string text)
    {
        var tutorial = UI(code, canvas, active: false).Add<Tutorial>();
        tutorial.type = Tutorial.TutorialType.State;
        tutorial.TutorialCode = code;
        tutorial.IsDirectlyShow = false;
        tutorial.delay = 1f;
        tutorial.BlankScreen = UI("Blank Screen", tutorial.gameObject, 0, 0, 1080, 1920, false);
        tutorial.TutorialPanels = new List<GameObject> { Label(code + " Panel", tutorial.gameObject, text).gameObject };
        tutorial.TutorialPanels[0].SetActive(false);
        tutorial.NextButton = Btn(next, tutorial.gameObject, 0, -600, tutorial, "NextPanel", active: false).gameObject;
    }

    /// <summary>
    /// Builds the end-of-round panel. Its dialog and its leaderboard start at scale zero, so
    /// neither is visible until something scales them up. The continue panel is a separate inactive
    /// window on the canvas.
    /// </summary>
    static void Evaluation(GameObject canvas, GameController controller)
    {
        var evaluation = Obj("Evaluation").Add<Evaluation>();
        evaluation.Star = starPrefab;
        evaluation.EvaluationPanel = UI("Evaluation Panel", canvas);
        var dialog = Img("Evaluation Dialog Panel", evaluation.EvaluationPanel, "Panel", 0, 200, 800, 900).gameObject;
        dialog.transform.localScale = Vector3.zero;
        evaluation.EvaluationText = Label("Evaluation Text", dialog, "", 0, 350);
        evaluation.ScoreText = Label("Score Text", dialog, "", 0, 250);
        // Three black star slots sit at x -100, 0 and 100 (i = 1..3) and make up the StarList.
        evaluation.StarList = Enumerable.Range(1, 3).Select(i => Img("Star Slot " + i, dialog, "Star - Black", -200 + 100 * i, 100, 80, 80).gameObject).ToList();
        Btn("Retry Button", dialog, -250, -300, controller, "PauseGameConfirmation", "Restart");
        Btn("Home Button", dialog, -80, -300, controller, "PauseGameConfirmation", "Quit");
        Btn("Share Button", dialog, 80, -300, controller, "PauseGameConfirmation", "Share");
        // Unlike the other dialog buttons, Continue calls the Evaluation itself and is kept as
        // ContinueButton.
        evaluation.ContinueButton = Btn("Continue Button", dialog, 250, -300, evaluation, "ShowContinuePanel");
        var board = UI("Leaderboard Dialog Panel", evaluation.EvaluationPanel, 0, -500, 800, 300);
        board.transform.localScale = Vector3.zero;
        // The round's leaderboard; its login panel (hidden while logged in) signs in, so a win made logged out is sent.
        var leaderboard = board.Add<Leaderboard>();
        leaderboard.LoginPanel = UI("Login Panel", board, 0, 100, 600, 100);
        leaderboard.LoginPanel.Add<FBButton>();
        // The FacebookLoginController is added to the leaderboard object, and the login button
        // calls its FacebookLogin.
        Btn("Evaluation Login Button", leaderboard.LoginPanel, 0, 0, board.Add<FacebookLoginController>(), "FacebookLogin");
        Label("Leaderboard Text", board, "", 0, -50);

        evaluation.ContinuePanel = UI("Continue Panel", canvas, active: false);
        Window(evaluation.ContinuePanel);
        var cont = Img("Continue Dialog Panel", evaluation.ContinuePanel, "Panel", 0, 1433, 700, 500).gameObject;
        // Ads and Gems are the two ways to continue. Both buttons are kept on the Evaluation, and
        // Close calls HideContinuePanel.
        evaluation.ContinueAdsButton = Btn("Continue Ads Button", cont, -150, 0, evaluation, "ContinueWithAds");
        evaluation.ContinueGemButton = Btn("Continue Gem Button", cont, 150, 0, evaluation, "ContinueWithGems");
        Btn("Close Continue Button", cont, 0, -180, evaluation, "HideContinuePanel");
        evaluation.BlankPanel = UI("Blank Panel", canvas, active: false);
    }

    // ---- asset bundles ----

    static readonly (string name, int stage, int price, string[] ingredients)[] dishes =
    {
        ("Plain Bowl", 0, 100, new[] { "Meatball", "Noodle" }),
        ("Double Meatball", 0, 160, new[] { "Meatball", "Meatball", "Noodle", "Celery" }),
        ("Tofu Bowl", 1, 150, new[] { "Tofu", "Noodle", "Egg" }),
        ("Spicy Bowl", 3, 220, new[] { "Meatball", "Chili", "Chili", "Vermicelli" }),
        ("Special Bowl", 5, 300, new[] { "Meatball", "Meatball", "Egg", "Tofu", "Fried Onion" }),
    };

    /// <summary>
    /// Registers one prefab bundle per screen shape, with scales 1, 0.95 and 0.9, each depending on
    /// sprite-bundle. The manifest "AssetBundles" records those dependencies; sprite-bundle itself
    /// has no entry. Bundles are handed over as functions, so PrefabBundle runs whenever Host calls
    /// them, not here.
    /// </summary>
    static void RegisterBundles()
    {
        var dependencies = new Dictionary<string, string[]>();
        foreach (var (shape, scale) in new[] { ("16by9", 1f), ("16by10", 0.95f), ("3by2", 0.9f) })
        {
            string file = "prefabs-bundle." + shape;
            // The lambda captures this iteration's scale, so "prefabs-bundle.3by2" builds with
            // 0.9.
            Host.AddBundle(file, () => PrefabBundle(scale));
            dependencies[file] = new[] { "sprite-bundle" };
        }
        // The shared bundle holds only these five sprites, cast to Object for the bundle list.
        Host.AddBundle("sprite-bundle", () => new[] { "Cart - Cart001", "Cart - Wheel001", "Item - Hat", "Item - Apron", "Item - Ladle" }
            .Select(n => (Object)Host.Sprite(n)).ToList());
        Host.AddManifest("AssetBundles", dependencies);
    }

    /// <summary>
    /// Builds a fresh set of models and objects on every call. The scale affects only the Gameplay
    /// Area, not the character, customers or backgrounds.
    /// </summary>
    static List<Object> PrefabBundle(float scale)
    {
        var assets = new List<Object>();
        // The first two names in ingredientNames become MAIN and the rest TOPPING. Sauce is then
        // appended as the only CONSUMABLE.
        var ingredients = ingredientNames.Select((n, i) => Ingredient(n, i < 2 ? IngredientModel.IngredientType.MAIN : IngredientModel.IngredientType.TOPPING)).ToList();
        ingredients.Add(Ingredient("Sauce", IngredientModel.IngredientType.CONSUMABLE));
        var dishModels = dishes.Select(d =>
        {
            var dish = ScriptableObject.CreateInstance<DishModel>();
            dish.name = dish.dishName = d.name;
            dish.stageID = d.stage;
            dish.price = d.price;
            dish.dishSprite = Host.Sprite("Dish - " + d.name);
            // Every ingredient a dish names must be among the models built above, or First throws.
            // A repeated name points to the same model twice, as with Meatball in Double Meatball.
            dish.ingredientDataList = d.ingredients.Select(n => ingredients.First(x => x.ingName == n)).ToList();
            return dish;
        }).ToList();
        assets.AddRange(ingredients);
        assets.AddRange(dishModels);

        var area = Obj("Gameplay Area");
        area.transform.localScale = new Vector3(scale, scale, 1);
        Obj("Counter", area).Add<SpriteRenderer>().sprite = Host.Sprite("Counter");
        Obj("Board", area).Add<SpriteRenderer>().sprite = Host.Sprite("Board");
        // Sixteen slots are named "Ingredient 1" to "Ingredient 16" at the ice grid's positions,
        // but at z 0.
        for (int i = 0; i < 16; i++)
        {
            var slot = Obj("Ingredient " + (i + 1), area, "Ingredient");
            slot.transform.localPosition = new Vector3(-3 + 2 * (i % 4), -2 - 2 * (i / 4), 0);
            slot.Add<Ingredient>();
            slot.Add<BoxCollider2D>().size = new Vector2(1.8f, 1.8f);
        }
        assets.Add(area);

        var character = Obj("Character");
        character.transform.localPosition = new Vector3(-2, 1, 0);
        character.Add<CharacterController>();
        var chef = Obj("Chef", character);
        chef.Add<SpriteRenderer>().sprite = Host.Sprite("Chef");
        chef.Add<Animator>();
        var cart = Obj("Cart", character);
        cart.Add<SpriteRenderer>();
        cart.Add<Animator>();
        Obj("Wheel", cart).Add<SpriteRenderer>();
        assets.Add(character);

        // Customers 1 to 3 all start at (8, 2, 0) with patience 30. Each gets its own copy of the
        // full dish list.
        for (int id = 1; id <= 3; id++)
        {
            var go = Obj("Customer " + id);
            go.transform.localPosition = new Vector3(8, 2, 0);
            var customer = go.Add<Customer>();
            customer.customerID = id;
            customer.patience = 30;
            customer.dishList = dishModels.ToList();
            // The mood order fixes the sprite index: 0 is Happy through 3 is Angry, for both
            // custSprites and faceSprites. Voices follow "Order 1", "Order 2", "Thanks", "Angry".
            string[] moods = { "Happy", "Fine", "Upset", "Angry" };
            customer.custSprites = moods.Select(m => Host.Sprite("Customer " + id + " - " + m)).ToArray();
            customer.faceSprites = moods.Select(m => Host.Sprite("Face " + id + " - " + m)).ToArray();
            customer.customerVoices = new[] { "Order 1", "Order 2", "Thanks", "Angry" }.Select(v => Host.Clip("Voice " + id + " - " + v, 0.8f)).ToList();
            assets.Add(go);
        }

        foreach (var (name, loopable) in new[] { ("Background - Street", true), ("Background - Park", false) })
        {
            var background = Obj(name);
            background.transform.localPosition = new Vector3(-10, 0, 5);
            var renderer = background.Add<SpriteRenderer>();
            renderer.sprite = Host.Sprite(name);
            renderer.size = new Vector2(20, 12);
            // Only the street background is set loopable; the park one is not.
            background.Add<BackgroundScroller>().loopable = loopable;
            assets.Add(background);
        }
        return assets;
    }

    /// <summary>
    /// The model's object name and ingName are set to the same string, which is what dishes look up
    /// by.
    /// </summary>
    static IngredientModel Ingredient(string name, IngredientModel.IngredientType type)
    {
        var model = ScriptableObject.CreateInstance<IngredientModel>();
        model.name = model.ingName = name;
        model.type = type;
        model.ingredientSprite = Host.Sprite(name);
        return model;
    }
}
