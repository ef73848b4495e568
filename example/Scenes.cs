// The game's scenes and asset bundles, as the Unity editor would hold them: the persistent managers
// (scene 0), Home (1) and Gameplay (2), built from the game's own components with blank art and the
// Inspector's wiring (fields, persistent button listeners, tags). Tests build on it too.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Lean.Localization;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// These caches are keyed by asset name, so every request for one name yields the same Sprite
    /// or AudioClip object; Register empties them before the assets are rebuilt.
    /// </summary>
    static readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();
    static readonly Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();

    /// <summary>
    /// CreateAssets fills these on each Register with new instances, so a reference kept from an
    /// earlier Register still points at the old assets.
    /// </summary>
    public static List<StageData> Stages;
    public static List<BoosterData> Boosters;
    /// <summary>
    /// These assets are made once in CreateAssets and only read by the scene builders; Boot, for
    /// example, hands characterData to DataManager and a copy of particlePrefabs to
    /// ParticleManager.
    /// </summary>
    static CharacterData characterData;
    static Item gemItem;
    static AspectRatioSetting aspectRatioSetting;
    static List<GameObject> particlePrefabs;
    static GameObject starPrefab, itemPrefab;

    /// <summary>Registers the scenes (boot, Home, Gameplay) and the asset bundles with the host.</summary>
    public static void Register()
    {
        // Clearing first means a second Register builds new sprites and clips instead of reusing
        // the old ones.
        sprites.Clear();
        clips.Clear();
        // The scene builders are passed as delegates, and they read Stages, particlePrefabs and
        // the other statics, so the assets are created before any scene is registered.
        CreateAssets();
        Host.AddScene("Boot", Boot);
        Host.AddScene("Home", Home);
        Host.AddScene("Gameplay", Gameplay);
        RegisterBundles();
    }

    // ---- Inspector-like helpers ----

    public static Sprite S(string name)
    {
        // The name is looked up first, and Host is asked for a sprite only on a miss; S("Star")
        // called twice returns one object.
        if (!sprites.TryGetValue(name, out var sprite)) sprites[name] = sprite = Host.Sprite(name);
        return sprite;
    }

    static AudioClip Clip(string name, float length = 1f)
    {
        // This caches the same way as S, so the length counts only on the first call for a name;
        // later calls get the cached clip whatever length they pass.
        if (!clips.TryGetValue(name, out var clip)) clips[name] = clip = Host.Clip(name, length);
        return clip;
    }

    static GameObject Obj(string name, Transform parent = null, string tag = null, bool active = true)
    {
        var go = new GameObject(name);
        // The tag is set before parenting and activation; a null tag leaves the object's default
        // tag.
        if (tag != null) go.tag = tag;
        // worldPositionStays is false, so the local position and size set later are taken relative
        // to the parent.
        if (parent != null) go.transform.SetParent(parent, false);
        // Deactivating last means the object is built inactive; its children stay active
        // themselves but are hidden through it.
        if (!active) go.SetActive(false);
        return go;
    }

    static GameObject Obj(string name, GameObject parent, string tag = null, bool active = true) => Obj(name, parent.transform, tag, active);

    static T Add<T>(this GameObject go) where T : Component => go.AddComponent<T>();

    /// <summary>A UI element: a RectTransform of the given size at (x, y) in its parent.</summary>
    static GameObject UI(string name, GameObject parent, float x = 0, float y = 0, float w = 100, float h = 100, bool active = true, string tag = null)
    {
        // parent may be null for a root such as a canvas; the null-conditional passes null on to
        // Obj.
        var go = Obj(name, parent?.transform, tag, active);
        var rect = go.Add<RectTransform>();
        rect.localPosition = new Vector3(x, y, 0);
        rect.sizeDelta = new Vector2(w, h);
        return go;
    }

    static Text Label(string name, GameObject parent, string text = "", float x = 0, float y = 0, string tag = null)
    {
        // Every label is 200 by 50, whatever its text.
        var label = UI(name, parent, x, y, 200, 50, tag: tag).Add<Text>();
        label.text = text;
        // Labels don't catch raycasts, so a click on a button's label reaches the button beneath
        // it.
        label.raycastTarget = false;
        return label;
    }

    static Image Img(string name, GameObject parent, string sprite = null, float x = 0, float y = 0, float w = 100, float h = 100, bool active = true)
    {
        var image = UI(name, parent, x, y, w, h, active).Add<Image>();
        if (sprite != null) image.sprite = S(sprite);
        return image;
    }

    /// <summary>A button with an image and a label; target.method(arg) is its persistent listener.</summary>
    static Button Btn(string name, GameObject parent, float x, float y, UnityEngine.Object target = null, string method = null, object arg = null, bool active = true)
    {
        // Every button is a 160 by 80 image using the shared "Button" sprite, and that image is
        // also its target graphic.
        var image = Img(name, parent, "Button", x, y, 160, 80, active);
        var button = image.gameObject.Add<Button>();
        button.targetGraphic = image;
        // The child label is named "Text" and shows the button's own name.
        Label("Text", image.gameObject, name);
        // With no target, no persistent listener is added, as for the modal, close and cancel
        // buttons.
        if (target != null)
        {
            // A null arg picks the overload without an argument, so null can't be passed as the
            // argument; the shop's buy buttons pass their slot, while the debug buttons pass
            // nothing.
            if (arg == null) button.onClick.AddPersistentListener(target, method);
            else button.onClick.AddPersistentListener(target, method, arg);
        }
        return button;
    }

    /// <summary>Sets a private serialized field, as the Inspector does.</summary>
    static void Set(object target, string field, object value)
    {
        // This walks from the runtime type up through its base types, because GetField with
        // DeclaredOnly sees only the fields each type declares itself; a private field declared in
        // a base class is still found this way.
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
            // Only public fields or fields marked [SerializeField] count, as in the Inspector; a
            // private unserialized field of that name is passed over and the search goes on
            // upward.
            if (f != null && (f.IsPublic || f.IsDefined(typeof(SerializeField))))
            {
                // SetValue throws if value doesn't fit the field's type.
                f.SetValue(target, value);
                return;
            }
        }
        // This is reached when no type in the chain has a matching field, so a misspelt name fails
        // while the scene is built instead of leaving the field unset.
        throw new MissingFieldException(target.GetType().Name, field);
    }

    static WindowElement Window(GameObject go)
    {
        // GetComponent returns the first WindowElement on the object, which is the one just added
        // as long as none was there before.
        go.Add<WindowElement>();
        return go.GetComponent<WindowElement>();
    }

    /// <summary>The scene's main camera; those of Home and Gameplay fit unsupported screens.</summary>
    static GameObject Camera(bool map, bool fit = true)
    {
        // It is tagged MainCamera so that Camera.main finds it; a z of -10 puts it in front of
        // content at z 0.
        var cam = Obj("Main Camera", tag: "MainCamera");
        cam.transform.localPosition = new Vector3(0, 0, -10);
        cam.Add<Camera>();
        // Boot passes false for both, so its camera gets no MapCamera and doesn't fit the screen.
        if (map) cam.Add<MapCamera>();
        if (fit) cam.Add<CameraResolution>();
        return cam;
    }

    static GameObject Canvas(string name, Camera camera)
    {
        // The canvas is centred at (540, 960) with a size of 1080 by 1920, the reference
        // resolution used below.
        var canvas = UI(name, null, 540, 960, 1080, 1920);
        var c = canvas.Add<Canvas>();
        // Without a camera the canvas keeps its default render mode and gets no scaler, as the
        // persistent and shop canvases do.
        if (camera != null)
        {
            c.renderMode = RenderMode.ScreenSpaceCamera;
            c.worldCamera = camera;
            var scaler = canvas.Add<CameraCanvasScaler>();
            // It scales with the screen against 1080 by 1920, so the positions given elsewhere are
            // in those reference pixels.
            scaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
            scaler.referenceResolution = new Vector2(1080, 1920);
        }
        return canvas;
    }

    // ---- assets made once: stage data, boosters, items, particles ----

    static readonly string[] ingredientNames = { "Meatball", "Noodle", "Celery", "Tofu", "Egg", "Chili", "Fried Onion", "Vermicelli" };

    static void CreateAssets()
    {
        Stages = new List<StageData>();
        // There are sixty stages, with a zero-based stageID and a one-based name; for example, i =
        // 9 gives "Stage 10", price 9000, goal 1400, a hard level and a combo multiplier of 1.45.
        for (int i = 0; i < 60; i++)
        {
            var stage = ScriptableObject.CreateInstance<StageData>();
            stage.name = "Stage " + (i + 1);
            stage.stageID = i;
            stage.PriceToOpen = 1000 * i;
            // Every tenth stage is hard: ids 9, 19, ... 59.
            stage.HardLevel = i % 10 == 9;
            stage.goalScore = 500 + 100 * i;
            stage.gameDuration = 60;
            stage.minCustDuration = 2;
            stage.maxCustDuration = 4;
            // The first stage is the easiest: at most 2 groups, no undecided batches and a single
            // customer id.
            stage.maxAmountGroup = i == 0 ? 2 : 4;
            stage.maxUndecideBatchCount = i == 0 ? 0 : 1;
            stage.ComboMultiplier = 1 + i * 0.05f;
            stage.MinIngredient = 2;
            stage.customerUniqueIDList = i == 0 ? new List<int> { 1 } : new List<int> { 1, 2, 3 };
            // Ingredients grow with the stage: i = 0 takes the first 4 names, i = 2 takes 6, and
            // from i = 4 on all 8.
            stage.ingredientDataList = ingredientNames.Take(Math.Min(8, 4 + i)).ToList();
            stage.backgroundList = new List<string> { "Background - Street", "Background - Park" };
            // Ice appears on ids 1, 4, 7 and so on, that is Stage 2, Stage 5, Stage 8.
            stage.IceObstacle = i % 3 == 1;
            stage.IceSpawnInterval = 8;
            Stages.Add(stage);
        }
        Boosters = new List<BoosterData>
        {
            BoosterAsset("Patience Booster", 30, global::Booster.BoosterType.OneTime),
            BoosterAsset("Auto Chef", 10, global::Booster.BoosterType.Durational),
            BoosterAsset("Calm Booster", 50, global::Booster.BoosterType.OneTime),
        };
        characterData = ScriptableObject.CreateInstance<CharacterData>();
        characterData.cartSpriteName = "Cart - Cart001";
        characterData.wheelSpriteName = "Cart - Wheel001";
        // The gem item has id 0 and a price of 1000, with no premium price.
        gemItem = ItemAsset("Gem", 0, price: 1000);
        aspectRatioSetting = ScriptableObject.CreateInstance<AspectRatioSetting>();
        particlePrefabs = new List<GameObject>
        {
            Particle("Particle - Ingredient", "GameplayParticle"),
            Particle("Particle - Booster", "GameplayParticle"),
            Particle("Particle - Walk", "GameplayParticle"),
            Particle("Particle - Cook", "GameplayParticle"),
            Particle("Particle - Steam", "GameplayParticle"),
            Particle("UIParticle - Coin", "UIParticle"),
        };
        starPrefab = Host.Asset(() =>
        {
            var star = UI("Star", null, 0, 0, 80, 80);
            star.Add<Image>().sprite = S("Star");
            return star;
        });
        // The item prefab carries an ItemData and an "Amount" label; Shop later puts it into
        // ShopManager's private itemPrefab field.
        itemPrefab = Host.Asset(() =>
        {
            var item = UI("Item", null, 0, 0, 120, 120);
            item.Add<Image>();
            item.Add<ItemData>();
            Label("Amount", item);
            return item;
        });
        // Each tuple is (phrase, Indonesian, Japanese); only these two phrases get text
        // translations, and "How To Play" gets an English sprite instead.
        foreach (var (phrase, ind, jap) in new[] { ("Stage", "Tahap", "ステージ"), ("Goal", "Target", "目標") })
        {
            LeanLocalization.AddTranslation(phrase, "Indonesian", ind);
            LeanLocalization.AddTranslation(phrase, "Japanese", jap);
        }
        LeanLocalization.AddTranslation("How To Play", "English", obj: S("How To Play - English"));
    }

    static BoosterData BoosterAsset(string name, float effect, global::Booster.BoosterType type)
    {
        var data = ScriptableObject.CreateInstance<BoosterData>();
        // The asset name, boosterName and description are the same string, and the sprite is
        // looked up as "Booster - " plus the name.
        data.name = data.boosterName = name;
        data.effect = effect;
        data.boosterType = type;
        data.boosterSprite = S("Booster - " + name);
        data.description = name;
        return data;
    }

    static Item ItemAsset(string name, int id, int price = 0, int premiumPrice = 0)
    {
        var item = ScriptableObject.CreateInstance<Item>();
        item.name = item.itemName = name;
        item.id = id;
        item.price = price;
        item.premiumPrice = premiumPrice;
        item.itemSprite = S("Item - " + name);
        return item;
    }

    static GameObject Particle(string name, string tag) => Host.Asset(() =>
    {
        // UIParticle prefabs are made as UI elements with a RectTransform, the others as plain
        // objects.
        var go = tag == "UIParticle" ? UI(name, null, tag: tag) : Obj(name, tag: tag);
        var particle = go.Add<ParticleSystem>();
        // Both the duration and the particle lifetime are half a second.
        particle.duration = 0.5f;
        particle.startLifetime = 0.5f;
        return go;
    });

    // ---- scene 0: the persistent managers ----

    static void Boot()
    {
        Camera(false, false);
        var gm = Obj("GameManager", tag: "GameManager");
        var gameManager = gm.Add<GameManager>();
        gm.Add<SettingManager>();
        var dataManager = gm.Add<DataManager>();
        // ToList gives ParticleManager its own list, so changes to that list don't touch
        // particlePrefabs.
        gm.Add<ParticleManager>().particleList = particlePrefabs.ToList();
        gameManager.dataManager = dataManager;
        // DefaultProfPic and ProfPic start as the same cached sprite.
        gameManager.DefaultProfPic = gameManager.ProfPic = S("Profile - Default");
        dataManager.characterData = characterData;

        Obj("Window Manager", gm).Add<WindowManager>();
        var sound = Obj("Sound Manager", gm).Add<TheSoundManager>();
        sound.BGM = Obj("BGM", sound.gameObject).Add<AudioSource>();
        sound.BGM.clip = Clip("BGM - Main", 120);
        sound.BGM.loop = true;
        sound.BoosterBGM = Obj("Booster BGM", sound.gameObject).Add<AudioSource>();
        sound.BoosterBGM.clip = Clip("BGM - Booster", 30);
        sound.sfx = Obj("Sfx", sound.gameObject).Add<AudioSource>();
        sound.VoiceAudioSource = Obj("Voice", sound.gameObject).Add<AudioSource>();
        // Names starting with "BGM" get 3-second clips and the rest 0.5, so "BGM - Win" is 3
        // seconds and "Item5A" 0.5; because Clip caches, each name maps to one clip object.
        sound.Clips = new[] { "Mouth_Special_00", "Menu3A", "Menu3B", "Item5A", "Item5B", "Item3A", "BGM - Win", "BGM - Lose", "Voice - Character" }
            .Select(n => Clip(n, n.StartsWith("BGM") ? 3f : 0.5f)).ToList();
        var uiController = Obj("UI Controller", gm).Add<UIController>();
        Obj("Ads Manager", gm).Add<AdsManager>();
        // Booster Equip is made as its own root, not under GameManager.
        Obj("Booster Equip").Add<BoosterEquip>();
        Obj("Network Manager", gm).Add<NetworkManager>();
        Obj("Facebook Manager", gm).Add<FacebookManager>();
        Obj("Scene Loader", gm).Add<SceneLoader>();
        Obj("GameSparks", gm).Add<GameSparksUnity>().settings = ScriptableObject.CreateInstance<GameSparks.Unity.GameSparksSettings>();
        Obj("Event System", gm).Add<UnityEngine.EventSystems.EventSystem>();

        // The persistent canvas is kept by ModalPanel (DontDestroyOnLoad of its root).
        var canvas = Canvas("Persistent Canvas", null);
        var modal = canvas.Add<ModalPanel>();
        // The modal panel starts inactive and is made a window; the dialog inside it holds the
        // title, the question, three buttons and an inactive icon.
        var modalObject = UI("Modal Panel", canvas, active: false);
        Window(modalObject);
        var dialog = UI("Modal Dialog", modalObject, 0, 0, 700, 500);
        modal.ModalPanelObject = modalObject;
        modal.Title = Label("Modal Title", dialog, "", 0, 180);
        modal.Question = Label("Modal Question", dialog, "", 0, 60);
        modal.Button1 = Btn("Button 1", dialog, -200, -150);
        modal.Button2 = Btn("Button 2", dialog, 0, -150);
        modal.Button3 = Btn("Button 3", dialog, 200, -150);
        modal.IconImage = Img("Icon", dialog, null, 0, 120, 100, 100, false);

        var status = UI("Status", canvas, 0, 880, 1080, 160);
        var statusUI = status.Add<StatusUI>();
        // StatusManager gets the StatusUI on the same object; the three texts are children of the
        // status bar, so hiding the bar hides them.
        status.Add<StatusManager>().statusUI = statusUI;
        statusUI.StatusBar = UI("Status Bar", status, 0, 0, 1080, 160);
        statusUI.CoinText = Label("Coin Text", statusUI.StatusBar, "", -300, 0);
        statusUI.GemText = Label("Gem Text", statusUI.StatusBar, "", 0, 0);
        statusUI.EnergyText = Label("Energy Text", statusUI.StatusBar, "", 300, 0);
        // The more-lives panel hangs from the canvas, not the bar, so HideStatus leaves it alone;
        // it starts inactive.
        statusUI.GetMoreLifePanel = UI("Get More Life Panel", canvas, 0, 0, 700, 500, false);
        Window(statusUI.GetMoreLifePanel);
        Label("Get More Life Text", statusUI.GetMoreLifePanel, "Out of energy", 0, 100);
        // Its close button calls HideGetMoreLife, the same method StatusUI sets as the window's
        // close action.
        Btn("Close Life Button", statusUI.GetMoreLifePanel, 0, -150, statusUI, "HideGetMoreLife");

        // The loading screen covers the whole 1080 by 1920 canvas and starts hidden.
        uiController.LoadingScreen = UI("Loading Screen", canvas, 0, 0, 1080, 1920, false);
        Label("Loading Text", uiController.LoadingScreen, "Loading...");
        // The debug buttons of the player profile.
        Btn("Reset User Button", canvas, -450, 760, dataManager, "ResetUser");
        Btn("Super User Button", canvas, -270, 760, dataManager, "CreateSuperUser");

        // The in-house banners keep themselves (AdsBannerManager calls DontDestroyOnLoad).
        var adsCanvas = UI("Ads Banner Canvas", null, 540, 50, 1080, 100);
        adsCanvas.Add<Canvas>();
        adsCanvas.Add<CanvasScaler>();
        var banners = new List<AdsBanner>();
        // Each tuple gives a banner's sprite and object name and its package, and both store links
        // are built from the package.
        foreach (var (name, package) in new[] { ("Banner - Cooking Game", "com.example.cooking"), ("Banner - Puzzle Game", "com.example.puzzle") })
        {
            var image = Img(name, adsCanvas, name, 0, 0, 1080, 100);
            var banner = image.gameObject.Add<AdsBanner>();
            banner.PackageName = package;
            banner.AppUrl = "market://details?id=" + package;
            banner.BrowserUrl = "https://play.example/store/apps/details?id=" + package;
            // A click on the banner image calls OpenAdsUrl on that banner.
            image.gameObject.Add<Button>().onClick.AddPersistentListener(banner, "OpenAdsUrl");
            banners.Add(banner);
        }
        var adsManager = adsCanvas.Add<AdsBannerManager>();
        // Both fields are private, so they go through Set; the first banner object doubles as the
        // ads prefab.
        Set(adsManager, "_offlineBannerList", banners);
        Set(adsManager, "_adsPrefab", banners[0].gameObject);
    }

    /// <summary>
    /// The shop comes with Home, so Home's Shop Button is wired to it. Its root is kept across loads;
    /// ShopManager's Awake destroys the later copies, so the first one stays.
    /// </summary>
    static ShopManager Shop()
    {
        var canvas = Canvas("Shop Canvas", null);
        UnityEngine.Object.DontDestroyOnLoad(canvas);
        var shop = canvas.Add<ShopManager>();
        var shopWindow = UI("Shop Window", canvas, active: false);
        Window(shopWindow);
        // Shop holds the gem slot and the close button; BoosterShop is a separate inactive window
        // beside Shop Window, with its own dialog.
        shop.Shop = UI("Shop", shopWindow, 0, 1503, 900, 1200);
        var gemSlot = ShopSlot("Gem Slot", shop.Shop, gemItem, 10, false);
        // Each buy button passes its slot as the argument of SelectItemToBuy.
        Btn("Buy Gem Button", gemSlot.gameObject, 0, -80, shop, "SelectItemToBuy", gemSlot);
        shop.CloseButton = Btn("Close Shop Button", shop.Shop, 0, -500);
        shop.BoosterShop = UI("Booster Shop", canvas, active: false);
        Window(shop.BoosterShop);
        var boosterDialog = UI("Shop Dialog Panel", shop.BoosterShop, 0, 1520, 900, 1000);
        // The booster slot has no item, is premium and has amount 3, while the gem slot holds the
        // gem item with amount 10 and is not premium.
        var boosterSlot = ShopSlot("Booster Slot", boosterDialog, null, 3, true);
        Btn("Buy Booster Button", boosterSlot.gameObject, 0, -80, shop, "SelectItemToBuy", boosterSlot);
        Btn("Cancel Button", boosterDialog, 0, -400);
        // itemPrefab is private on ShopManager, so it is set the way the Inspector sets it.
        Set(shop, "itemPrefab", itemPrefab);
        return shop;
    }

    static ItemShopSlot ShopSlot(string name, GameObject parent, Item item, int amount, bool premium)
    {
        // Every slot is 300 by 300 at (0, 200) in its parent, with an icon placed above the price
        // label.
        var slot = UI(name, parent, 0, 200, 300, 300).Add<ItemShopSlot>();
        slot.item = item;
        slot.Amount = amount;
        slot.Premium = premium;
        slot.ItemIcon = Img("Item Icon", slot.gameObject, null, 0, 50);
        slot.PriceText = Label("Price Text", slot.gameObject, "", 0, -20);
        return slot;
    }
}
