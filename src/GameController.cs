/*
 * Runs a timed round in which groups of customers walk in, each wanting a dish, and the player
 * taps slots on a 16-slot ingredient board to fill the chosen customer's order. Start calls
 * InitializeAsync, which loads the asset bundle for the camera aspect, spawns the stage and copies
 * the stage tuning, and only then switches the Update state machine from START to WALKING. WALKING
 * spawns a group after a random wait and hands over to SELLING. SELLING drops customers whose
 * patience runs out, while TapIngredient, fed by EventManager.OnIngClicked, scores and removes
 * served customers and returns to WALKING when the queue empties. Five lists indexed by queue
 * position (customers, remaining needs, taps, fulfilled flags and wrong counts) are shared by
 * these paths and updated together on every spawn and removal. The PlayGameDuration coroutine ends
 * the round by setting END, and UI calls drive pause, quit, restart and continue.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ListExtension;
using UnityEngine.SceneManagement;
using System.Linq;
using System;
using System.Threading.Tasks;
using Lean.Pool;
using Lean.Localization;

public class GameController : MonoBehaviour
{
    /// <summary>
    /// Set in OnEnable from DataManager.choosenStageData; Unity runs OnEnable before Start, so
    /// PrepareStage, IsStageCustomer and IsStageIngredient can read it.
    /// </summary>
    StageData stageData;
    public QueueManager queueManager;
    /// <summary>
    /// Singleton slot filled in Awake; a second controller destroys its own GameObject instead of
    /// replacing the first.
    /// </summary>
    public static GameController Instance = null;
    public enum GameplayState { START, SELLING, WALKING, END }
    /// <summary>
    /// Seconds left on the round clock; PrepareStage overwrites it and the other tuning fields
    /// below with the stage's values, and PlayGameDuration counts it down.
    /// </summary>
    public int gameDuration = 120;
    public int customerAmount = 10;
    public int maxAmountGroup = 4;
    public float minCustDuration = 2;
    public float maxCustDuration = 5;
    public BackgroundController bgController;
    public ParticleManager particleController;
    public GameObject character;
    /// <summary>
    /// The board slot objects, children 2 to 17 of the spawned gameplay area, filled in
    /// PrepareStage; ingredientDataList holds the stage's ingredient types that the slots draw
    /// from.
    /// </summary>
    public List<GameObject> ingredientList = new List<GameObject>();
    public List<IngredientModel> ingredientDataList = new List<IngredientModel>();
    /// <summary>
    /// customerList holds the stage's customer prefabs to spawn from; currentCustomerList holds the
    /// spawned customers in queue order.
    /// </summary>
    public List<GameObject> customerList = new List<GameObject>();
    public List<GameObject> currentCustomerList = new List<GameObject>();
    public GameObject customerListArea;
    public Customer choosenCustomer;
    /// <summary>
    /// Stage score factor: a fulfilled order earns dish price × patience tier × this value, halved
    /// once the goal score is reached.
    /// </summary>
    float comboMultiplier = 1;
    /// <summary>
    /// For each queued customer, one single-entry dictionary per distinct dish ingredient, mapping
    /// it to how many still need to be tapped; correct taps lower the counts, and the order is
    /// complete when none is above zero.
    /// </summary>
    public List<List<Dictionary<IngredientModel, int>>> ingEachCustomerList = new List<List<Dictionary<IngredientModel, int>>>();
    /// <summary>
    /// Same shape as ingEachCustomerList, but counts how many of each ingredient were tapped for
    /// that customer, right or wrong.
    /// </summary>
    public List<List<Dictionary<IngredientModel, int>>> tapIngEachCustomerList = new List<List<Dictionary<IngredientModel, int>>>();
    /// <summary>
    /// Parallel to currentCustomerList. Every Add and Remove on the customer list must be mirrored
    /// here, in orderFulfilledList, in ingEachCustomerList and in tapIngEachCustomerList, or the
    /// indexes drift apart.
    /// </summary>
    public List<int> wrongCountEachCust = new List<int>();
    /// <summary>
    /// Countdown in seconds that only runs during WALKING; when it reaches zero the next group
    /// spawns.
    /// </summary>
    float custDuration = 0;
    public int goalScore = 1000;
    /// <summary>
    /// Goes up by one on each PlayGameDuration tick.
    /// </summary>
    public int clockTime = 10;
    public int retryCount = 0;
    public GameplayState gameplayState = GameplayState.START;
    /// <summary>
    /// State saved by PauseGame and restored on resume, because pausing parks gameplayState at
    /// START.
    /// </summary>
    GameplayState stateBeforePause;

    public float undecidePercentage = 25;
    float minThinkingTime = 15f;
    float maxThinkingTime = 30f;
    /// <summary>
    /// Customers still thinking about their order; while a customer is listed, every tap for them
    /// counts as wrong. DecideMenu removes them.
    /// </summary>
    public List<Customer> undecideCustomer = new List<Customer>();
    public int score = 0;
    public int currentCustIndex = 0;
    public GameObject gameplayArea;
    /// <summary>
    /// True once the customer at the same index has nothing left to tap; it is read right after the
    /// tap that completed the order.
    /// </summary>
    List<bool> orderFulfilledList = new List<bool>();
    public GameObject PausePanel;
    bool isPause = false;
    /// <summary>
    /// maxUndecideBatchCount caps how many spawned groups may roll undecided customers;
    /// undecideBatchCount counts the groups that had any.
    /// </summary>
    int maxUndecideBatchCount = 0;
    int undecideBatchCount = 0;
    /// <summary>
    /// Consecutive fulfilled orders; a wrong tap or a customer leaving resets it to zero.
    /// </summary>
    int comboCount = 0;
    /// <summary>
    /// Finds the particle, background and queue managers by tag, so objects tagged GameManager,
    /// Background and GameplayManager must already be in the scene; it also hides the status bar
    /// during play.
    /// </summary>
    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else if (Instance != this)
        {
            GameObject.Destroy(gameObject);
        }
        particleController = GameObject.FindGameObjectWithTag("GameManager").GetComponent<ParticleManager>();
        bgController = GameObject.FindGameObjectWithTag("Background").GetComponent<BackgroundController>();
        queueManager = GameObject.FindGameObjectWithTag("GameplayManager").GetComponent<QueueManager>();
        StatusManager.Instance.statusUI.HideStatus();
    }

    // Use this for initialization
    void Start()
    {
        // Sets the START state, in which Update and TapIngredient do nothing, until
        // InitializeAsync moves the game to WALKING.
        InitGameplay();
        custDuration = RandomCustomerDuration();
        // InitializeAsync is async void, so Start returns before the bundle loads and the game
        // stays in START in the meantime.
        InitializeAsync();
        // Non-premium users have each round counted toward the ad and offer counters.
        if (!DataManager.activeUser.premiumMember)
        {
            DataManager.activeUser.PlayCountForAds++;
            DataManager.activeUser.PlayCountForOffer++;
        }
    }

    void FixedUpdate()
    {

    }

    void Update()
    {
        switch (gameplayState)
        {
            case GameplayState.START:

                break;
            case GameplayState.SELLING:
                if (currentCustomerList.Count > 0)
                {
                    // Shows the gameplay tutorial the first time this user has a customer at the
                    // counter, and records it so later rounds skip it.
                    if (!DataManager.activeUser.TutorialList.Any(x => x == "Gameplay Tutorial"))
                    {
                        Tutorial tutorialPanel = SceneTutorialManager.Instance.GetTutorial("Gameplay Tutorial");
                        tutorialPanel.gameObject.SetActive(true);
                        Debug.Log(tutorialPanel.isActiveAndEnabled);
                        tutorialPanel.ShowTutorial();
                        DataManager.activeUser.TutorialList.Add("Gameplay Tutorial");
                    }
                    // Any customer whose patience reached zero leaves; if the queue empties,
                    // CustomerLeftWithReason switches to WALKING so the next group can come.
                    if (currentCustomerList.Any(x => x.GetComponent<Customer>().patienceTime <= 0))
                    {
                        List<GameObject> custLeftList = currentCustomerList.Select(x => x).Where(x => x.GetComponent<Customer>().patienceTime <= 0).ToList();
                        CustomerLeftWithReason(custLeftList, GameplayState.WALKING);
                    }
                }
                break;
            case GameplayState.WALKING:
                // Uses scaled time, so the spawn countdown stops while paused.
                custDuration -= Time.deltaTime;
                if (custDuration <= 0)
                {
                    // The int overload of Random.Range excludes its upper bound, so the group has
                    // 1 to maxAmountGroup customers; e.g. maxAmountGroup 4 gives 1 to 4.
                    int randAmount = UnityEngine.Random.Range(1, maxAmountGroup + 1);
                    for (int i = 0; i < randAmount; i++)
                    {
                        int randIndex = UnityEngine.Random.Range(0, customerList.Count);
                        Vector3 startingPoint = customerList[randIndex].transform.position;
                        // Each customer spawns 0.84 units to the right of the previous one,
                        // starting from the prefab's own position, inside the walking-in container
                        // (child 0 of customerListArea).
                        GameObject newCust = LeanPool.Spawn(customerList[randIndex], new Vector3(startingPoint.x + (i * 0.84f), startingPoint.y, startingPoint.z), Quaternion.identity);
                        newCust.transform.parent = customerListArea.transform.GetChild(0);
                        // The name is the customer's position in its group; CustomerLeftWithReason
                        // compares customers by this name.
                        newCust.gameObject.name = i.ToString();
                        newCust.GetComponent<SpriteRenderer>().sprite = newCust.GetComponent<Customer>().custSprites[0];
                        // Sorting order follows group position, so later customers draw over
                        // earlier ones.
                        newCust.GetComponent<SpriteRenderer>().sortingOrder = i;
                        // The new customer is added to all five parallel lists in step, so its
                        // data shares its index.
                        currentCustomerList.Add(newCust);
                        orderFulfilledList.Add(false);
                        ingEachCustomerList.Add(new List<Dictionary<IngredientModel, int>>());
                        tapIngEachCustomerList.Add(new List<Dictionary<IngredientModel, int>>());
                        wrongCountEachCust.Add(0);
                        newCust.GetComponent<Customer>().currentQueueNumber = i;
                        // i serves as the list index, which matches the customer just added
                        // because WALKING is only entered after the queue has emptied.
                        Customer tempCust = currentCustomerList[i].GetComponent<Customer>();
                        // Turns the dish's ingredient list into a count per distinct ingredient;
                        // e.g. a dish of [A, A, B] becomes {A:2} and {B:1}.
                        var ingDistinct = tempCust.choosenDish.ingredientDataList.Distinct().ToList();
                        for (int idx = 0; idx < ingDistinct.Count; idx++)
                        {
                            int tempGroupCount = tempCust.choosenDish.ingredientDataList.Where(temp => temp.Equals(ingDistinct[idx])).Select(temp => temp).Count();
                            Dictionary<IngredientModel, int> tempDict = new Dictionary<IngredientModel, int>()
                        {
                            {ingDistinct[idx],tempGroupCount}
                        };
                            ingEachCustomerList[i].Add(tempDict);
                        }
                        //display possibility of undecided
                        if (undecideBatchCount < maxUndecideBatchCount)
                        {
                            // Random.Range(0, 100) gives 0 to 99, so an undecidePercentage of 25
                            // means 25 chances in 100 of starting undecided. Customers only roll
                            // while fewer than maxUndecideBatchCount groups have had undecided
                            // customers.
                            int random = UnityEngine.Random.Range(0, 100);
                            if (random < undecidePercentage)
                            {
                                undecideCustomer.Add(tempCust);
                                StartCoroutine(DecideMenu(tempCust));
                            }
                        }
                    }
                    //更新undecide batch 數量
                    if (undecideCustomer.Any())
                    {
                        // Counted once per group, not once per customer.
                        undecideBatchCount++;
                    }
                    try
                    {
                        // Slides the walking-in container to local x 13.86 over one second. When
                        // that finishes, the first randAmount customers move to the counter
                        // container (child 1) and the empty container jumps back to x 19.86, ready
                        // for the next group.
                        LeanTween.moveLocalX(customerListArea.transform.GetChild(0).gameObject, 13.86f, 1f).setOnComplete(() =>
                        {
                            for (int i = 0; i < randAmount; i++)
                            {
                                // Customers served while walking in have already left the list.
                                if (i < currentCustomerList.Count)
                                {
                                    currentCustomerList[i].transform.parent = customerListArea.transform.GetChild(1);
                                }
                            }
                            customerListArea.transform.GetChild(0).transform.localPosition = new Vector3(19.86f, customerListArea.transform.GetChild(0).transform.position.y, customerListArea.transform.GetChild(0).transform.position.z);
                        });
                    }
                    catch (Exception)
                    {
                        Debug.Log("Lean");
                    }
                    // Rolls the wait before the next group; it only counts down once the queue has
                    // emptied and the state is back to WALKING.
                    custDuration = RandomCustomerDuration();
                    int tempCustCount = currentCustomerList.Count;
                    // With a lone customer, the wait is scaled by 2/maxAmountGroup when that
                    // shortens it; e.g. maxAmountGroup 4 and a 4-second roll give 2 seconds, while
                    // maxAmountGroup 1 or 2 leaves the wait unchanged.
                    if (tempCustCount == 1)
                    {
                        custDuration = (2f / maxAmountGroup * custDuration) < custDuration ? (2f / maxAmountGroup * custDuration) : custDuration;
                    }
                    // Orders are served from the front: the first customer becomes the chosen one
                    // and speaks, and the recipe and order UI switch to it before selling starts.
                    currentCustIndex = 0;
                    choosenCustomer = currentCustomerList[0].GetComponent<Customer>();
                    int randVoice = UnityEngine.Random.Range(0, 2);
                    choosenCustomer.PlayCustomerVoice(randVoice);
                    choosenCustomer.orderVoice = true;
                    UIController.Instance.UpdateRecipe();
                    UIController.Instance.UpdateOrderUI(0, false);
                    gameplayState = GameplayState.SELLING;
                }
                break;
            case GameplayState.END:
                // END runs every frame: it keeps the clock animation off and sends off any
                // remaining customers, with END as the state to keep once the queue is empty.
                UIController.Instance.PlayClockAnimation(false);
                try
                {
                    if (currentCustomerList.Count > 0)
                    {
                        List<GameObject> custLeftList = currentCustomerList.Select(x => x).ToList();
                        CustomerLeftWithReason(custLeftList, GameplayState.END);
                    }
                    currentCustomerList = new List<GameObject>();
                }
                catch
                {
                    Debug.Log("Something wrong");
                }
                break;
        }
    }

    void InitGameplay()
    {
        gameplayState = GameplayState.START;
        ShuffleIngredient();
    }

    async void InitializeAsync()
    {
        // PrepareStage must finish before the board is shuffled and the clock starts, because it
        // creates the board slots and sets the stage timing values.
        await PrepareStage();
        // Shuffles again now that the board slots exist; with no customers yet, this fills them at
        // random.
        ShuffleIngredient();
        UIController.Instance.ClearRecipe();
        UIController.Instance.PlayClockAnimation(true);
        StartCoroutine(PlayGameDuration());
        // Tells the scene loader the gameplay scene is ready, then opens the first spawn countdown
        // by switching to WALKING.
        GameObject.FindGameObjectWithTag("SceneObserver").GetComponent<SceneLoaderObserver>().SceneReady = true;
        gameplayState = GameplayState.WALKING;
        // Frees assets left unreferenced after the bundle load.
        await Resources.UnloadUnusedAssets();
    }

    async Task PrepareStage()
    {
        List<UnityEngine.Object> prefabsObjList = new List<UnityEngine.Object>();
        List<GameObject> prefabs = new List<GameObject>();
        string bundleName = null;
        // Picks the prefab bundle that matches the camera aspect; an unsupported aspect falls back
        // to the 16:9 bundle.
        switch (GameManager.aspect)
        {
            case GameManager.CamAspectRatio.Aspect16by9:
                bundleName = "prefabs-bundle.16by9";
                break;
            case GameManager.CamAspectRatio.Aspect16by10:
                bundleName = "prefabs-bundle.16by10";
                break;
            case GameManager.CamAspectRatio.Aspect3by2:
                bundleName = "prefabs-bundle.3by2";
                break;
            case GameManager.CamAspectRatio.NotSupported:
                bundleName = "prefabs-bundle.16by9";
                break;
        }

        prefabsObjList = await AssetLoader.LoadAssetObjectsAsync(bundleName);
        // Only objects whose exact type is GameObject are kept. The Gameplay Area and Character
        // prefabs are then taken by name, using the first match.
        prefabs = prefabsObjList.Select(x => x).Where(x => x.GetType() == typeof(GameObject)).Cast<GameObject>().ToList();
        gameplayArea = prefabs.Select(x => x).Where(x => x.gameObject.name == "Gameplay Area").ToList()[0];
        character = prefabs.Select(x => x).Where(x => x.gameObject.name == "Character").ToList()[0];
        character = LeanPool.Spawn(character, character.transform.position, Quaternion.identity);
        // The cart and wheel sprites come from the same bundle, under the names stored in the
        // active character data, and are set on the spawned character's Cart and Cart/Wheel
        // children.
        var cartSpriteList = prefabsObjList.Select(x => x).Where(x => x.GetType() == typeof(Sprite) && x.name == DataManager.Instance.characterData.cartSpriteName).Cast<Sprite>().ToList();
        Sprite cartSprite = cartSpriteList[0];
        var wheelSpriteList = prefabsObjList.Select(x => x).Where(x => x.GetType() == typeof(Sprite) && x.name == DataManager.Instance.characterData.wheelSpriteName).Cast<Sprite>().ToList();
        Sprite wheelSprite = wheelSpriteList[0];
        GameObject cart = character.transform.Find("Cart").gameObject;
        cart.GetComponent<SpriteRenderer>().sprite = cartSprite;
        cart.transform.Find("Wheel").GetComponent<SpriteRenderer>().sprite = wheelSprite;
        gameplayArea = LeanPool.Spawn(gameplayArea, gameplayArea.transform.position, Quaternion.identity);
        // Only customers and ingredients listed in stageData take part: IsStageCustomer matches
        // customer IDs, and IsStageIngredient matches ingredient names and drops consumables.
        customerList = prefabs.Select(x => x).Where(IsStageCustomer).ToList();
        var tempIngredientList = new List<IngredientModel>();
        tempIngredientList = prefabsObjList.Select(x => x).Where(x => x.GetType() == typeof(IngredientModel)).Cast<IngredientModel>().ToList();
        ingredientDataList = tempIngredientList.Select(x => x).Where(IsStageIngredient).ToList();
        // The board's 16 slots are children 2 through 17 of the gameplay area, so the prefab's
        // child order matters.
        for (int i = 2; i < 18; i++)
        {
            ingredientList.Add(gameplayArea.transform.GetChild(i).gameObject);
        }
        List<GameObject> choosenBackground = new List<GameObject>();
        // Backgrounds are looked up in stage order, by name, among the prefabs that carry a
        // BackgroundScroller.
        foreach (string backgroundName in stageData.backgroundList)
        {
            GameObject foundBackground = prefabs.Select(background => background).Where(background => background.GetComponent<BackgroundScroller>() != null && background.name == backgroundName).FirstOrDefault();
            choosenBackground.Add(foundBackground);
        }

        SpawnBackground(choosenBackground);

        particleController.InitializeSceneParticles("GameplayParticle");
        particleController.InitializeSceneParticles("UIParticle");
        character.GetComponent<CharacterController>().InitializeCharacter();
        // Stage tuning replaces the inspector values before the clock starts, so the round length
        // and group sizes come from the stage. The first spawn wait was already rolled in Start
        // from the inspector range.
        gameDuration = stageData.gameDuration;
        minCustDuration = stageData.minCustDuration;
        maxCustDuration = stageData.maxCustDuration;
        maxAmountGroup = stageData.maxAmountGroup;
        undecidePercentage = stageData.undecidePercentage;
        minThinkingTime = stageData.minThinkingTime;
        maxThinkingTime = stageData.maxThinkingTime;
        customerAmount = stageData.customerAmount;
        goalScore = stageData.goalScore;
        comboMultiplier = stageData.ComboMultiplier;
        maxUndecideBatchCount = stageData.maxUndecideBatchCount;
        // Board taps reach TapIngredient through this event; OnDisable removes the handler.
        EventManager.OnIngClicked += TapIngredient;
        UIController.Instance.InitializeUI();
        AdsManager.Instance.HideBannerAds();
    }

    /// <summary>
    /// Indexes past the end of the queue are ignored. Switching customer only changes the chosen
    /// customer and the recipe UI; the board is not reshuffled, and each customer's needs and taps
    /// stay under its own index.
    /// </summary>
    public void ChooseCustomer(int customerIndex)
    {
        if (currentCustomerList.Count > customerIndex)
        {
            currentCustIndex = customerIndex;
            choosenCustomer = currentCustomerList[customerIndex].GetComponent<Customer>();
            int randVoice = UnityEngine.Random.Range(0, 2);
            choosenCustomer.PlayCustomerVoice(randVoice);
            choosenCustomer.orderVoice = true;
            UIController.Instance.ClearRecipe();
            UIController.Instance.UpdateRecipe();
        }
    }

    /// <summary>
    /// Lays at least three backgrounds side by side, each offset from its prefab position by its
    /// index times its sprite width. With fewer than three, the last one repeats; e.g. one
    /// background 20 wide spawns at x+0, x+20 and x+40. The copies are registered with bgController
    /// before Initialize.
    /// </summary>
    void SpawnBackground(List<GameObject> background)
    {
        int backgroundCount = background.Count;
        if (backgroundCount < 3)
        {
            backgroundCount = 3;
        }
        for (int i = 0; i < backgroundCount; i++)
        {
            int index = i;
            index = Mathf.Clamp(index, 0, background.Count - 1);
            Vector3 startingPoint = background[index].transform.position;
            float backgroundSize = background[index].GetComponent<SpriteRenderer>().size.x;
            GameObject newBackground = LeanPool.Spawn(background[index], new Vector3(startingPoint.x + (i * backgroundSize), startingPoint.y, startingPoint.z), Quaternion.identity);
            newBackground.gameObject.name = "Background " + i;
            bgController.backgroundList.Add(newBackground);
            newBackground.transform.parent = bgController.transform;
        }
        bgController.Initialize();
    }

    /// <summary>
    /// Removes the given customers from all five parallel lists and despawns them at once, then
    /// picks the chosen customer again. When no one is left, it clears the choice and switches to
    /// nullCustomerPlayState: WALKING when patience ran out, END at round end.
    /// </summary>
    void CustomerLeftWithReason(List<GameObject> customerLeftList, GameplayState nullCustomerPlayState)
    {
        // The index of the first leaver, taken before any removal, is what the order UI is told
        // about at the end.
        int leftCustIndex = currentCustomerList.IndexOf(customerLeftList[0]);
        // Whether the chosen customer is leaving is decided by GameObject name, which is the
        // customer's position in its spawn group.
        bool chosenCustomerLeft = customerLeftList.Any(x => x.gameObject.name == choosenCustomer.gameObject.name);
        // Held before removal so the chosen customer's new index can be found afterwards; e.g. a
        // customer chosen at index 2 ends up at index 1 when index 0 leaves.
        GameObject currentCust = currentCustomerList[currentCustIndex];
        for (int i = 0; i < customerLeftList.Count; i++)
        {
            // Each leaver's index is looked up again because earlier removals shift the lists.
            int index = currentCustomerList.IndexOf(customerLeftList[i]);
            currentCustomerList.Remove(customerLeftList[i]);
            ingEachCustomerList.Remove(ingEachCustomerList[index]);
            tapIngEachCustomerList.RemoveAt(index);
            orderFulfilledList.RemoveAt(index);
            wrongCountEachCust.RemoveAt(index);
            LeanPool.Despawn(customerLeftList[i], 0);
        }
        //reset all
        UIController.Instance.ClearRecipe();
        if (currentCustomerList.Count > 0)
        {
            // If the chosen customer left, the front of the queue takes over; otherwise the same
            // customer stays chosen at its shifted index.
            if (chosenCustomerLeft)
            {
                choosenCustomer = currentCustomerList[0].GetComponent<Customer>();
                currentCustIndex = 0;
            }
            else if (!chosenCustomerLeft)
            {
                currentCustIndex = currentCustomerList.IndexOf(currentCust);
                choosenCustomer = currentCustomerList[currentCustIndex].GetComponent<Customer>();
            }
            UIController.Instance.UpdateRecipe();
        }
        else
        {
            choosenCustomer = null;
            gameplayState = nullCustomerPlayState;
        }
        if (currentCustomerList.Count > 0)
        {
            queueManager.UpdateQueue(currentCustomerList);
        }
        // Any departure breaks the combo.
        comboCount = 0;
        UIController.Instance.UpdateComboUI(comboCount);
        UIController.Instance.UpdateOrderUI(leftCustIndex, false);
    }

    /// <summary>
    /// Refills every board slot. With a current customer, it seeds some slots with what that
    /// customer still needs, fills the rest at random from the stage ingredients and shuffles. With
    /// no customer, or if anything in the seeded path throws, every slot is random.
    /// </summary>
    public void ShuffleIngredient()
    {
        List<IngredientModel> tempIngredientList = new List<IngredientModel>(ingredientDataList);
        try
        {
            if (currentCustomerList.Count > 0)
            {
                //梳理number of each type of ingredient
                List<int> groupList = ingEachCustomerList[currentCustIndex].Select(dict => dict.Values.FirstOrDefault()).ToList();
                // groupList holds the remaining count for each distinct ingredient, and
                // mainIngList holds the ingredient at the same position.
                List<IngredientModel> mainIngList = ingEachCustomerList[currentCustIndex].Select(dict => dict.Keys.FirstOrDefault()).ToList();
                //sort group list value in desc order
                List<int> sortedValList = groupList.OrderByDescending(g => g).ToList();
                // maxIndexList maps each rank, largest remaining count first, to the group index
                // holding that count. The Contains check stops tied counts from reusing an index,
                // and finished groups map to -1 and sort last.
                List<int> maxIndexList = new List<int>();
                for (int i = 0; i < sortedValList.Count; i++)
                {
                    if (sortedValList[i] > 0)
                    {
                        int tempIndex = groupList.Select((value, index) => new { value, index }).Where(x => x.value == sortedValList[i] && !maxIndexList.Contains(x.index)).Select(x => x.index).FirstOrDefault();
                        maxIndexList.Add(tempIndex);
                    }
                    else
                    {
                        maxIndexList.Add(-1);
                    }
                }
                // neededIngList mirrors mainIngList, with null for groups that are already
                // finished.
                List<IngredientModel> neededIngList = new List<IngredientModel>();
                for (int i = 0; i < groupList.Count; i++)
                {
                    if (groupList[i] > 0)
                    {
                        neededIngList.Add(mainIngList[i]);
                    }
                    else
                    {
                        neededIngList.Add(null);
                    }
                }
                // Worked example: remaining A:3, B:1, C:2 gives groupList [3,1,2] and maxIndexList
                // [0,2,1]. A gets ceil(3/2) = 2 slots, then C gets 1 and B gets 1, which stops at
                // four seeded slots.
                int max = groupList.Max();
                int maxIngredientIndex = maxIndexList[0];
                List<IngredientModel> boardIngredients = new List<IngredientModel>();
                //add dummy into a list
                for (int i = 0; i < ingredientList.Count; i++)
                {
                    // Every slot first gets a random stage ingredient; the seeding below
                    // overwrites the front slots before the shuffle.
                    int randomIndex = UnityEngine.Random.Range(0, tempIngredientList.Count);
                    boardIngredients.Add(tempIngredientList[randomIndex]);
                }
                int seededSlotCount = 0;
                // The most-needed ingredient fills the first ceil(max/2) slots, which is half its
                // remaining count, rounded up.
                for (int j = 0; j < Mathf.CeilToInt(max / 2f); j++)
                {
                    if (neededIngList[maxIngredientIndex] == null)
                    {
                        neededIngList[maxIngredientIndex] = neededIngList.Select(x => x).Where(x => x != null).FirstOrDefault();
                    }
                    boardIngredients[j] = neededIngList[maxIngredientIndex];
                    seededSlotCount++;
                }
                int groupControl = 1;
                // Further groups, in descending remaining count, each add ceil(count/2) slots
                // until at least four slots are seeded or no unfinished group is left. The last
                // group added can push the total past four.
                while (seededSlotCount < 4)
                {
                    if (maxIndexList.Where(x => x != -1).Count() > groupControl)
                    {
                        maxIngredientIndex = maxIndexList[groupControl];
                        max = groupList[maxIngredientIndex];
                        for (int j = 0; j < Mathf.CeilToInt(max / 2f); j++)
                        {
                            boardIngredients[seededSlotCount] = neededIngList[maxIngredientIndex];
                            seededSlotCount++;
                        }
                        groupControl++;
                    }
                    else
                    {
                        break;
                    }
                }
                boardIngredients.Shuffle();
                for (int i = 0; i < ingredientList.Count; i++)
                {
                    ingredientList[i].GetComponent<Ingredient>().ingredientData = boardIngredients[i];
                    ingredientList[i].GetComponent<Ingredient>().ChangeSprite();
                    // Each slot pops from half size up to its normal scale over 0.2 seconds.
                    ingredientList[i].gameObject.transform.localScale = new Vector3(0.5f, 0.5f);
                    LeanTween.scale(ingredientList[i], new Vector3(1.006503f, 1.006503f), 0.2f);
                }
                boardIngredients.Clear();
                seededSlotCount = 0;
                groupList.Clear();
                mainIngList.Clear();
            }
            else
            {
                for (int i = 0; i < ingredientList.Count; i++)
                {
                    int random = UnityEngine.Random.Range(0, tempIngredientList.Count);
                    ingredientList[i].GetComponent<Ingredient>().ingredientData = tempIngredientList[random];
                    ingredientList[i].GetComponent<Ingredient>().ChangeSprite();
                    ingredientList[i].gameObject.transform.localScale = new Vector3(0.5f, 0.5f);
                    LeanTween.scale(ingredientList[i], new Vector3(1.006503f, 1.006503f), 0.2f);
                }
            }
        }
        catch (Exception e)
        {
            // Any exception in the seeded path falls back to a fully random board.
            Debug.Log(e);
            for (int i = 0; i < ingredientList.Count; i++)
            {
                int random = UnityEngine.Random.Range(0, tempIngredientList.Count);
                ingredientList[i].GetComponent<Ingredient>().ingredientData = tempIngredientList[random];
                ingredientList[i].GetComponent<Ingredient>().ChangeSprite();
                ingredientList[i].gameObject.transform.localScale = new Vector3(0.5f, 0.5f);
                LeanTween.scale(ingredientList[i], new Vector3(1.006503f, 1.006503f), 0.2f);
            }
        }


    }

    /// <summary>
    /// The float overload of Random.Range includes both ends.
    /// </summary>
    float RandomCustomerDuration()
    {
        return UnityEngine.Random.Range(minCustDuration, maxCustDuration);
    }

    void OnEnable()
    {
        stageData = DataManager.choosenStageData;
    }

    void OnDisable()
    {
        EventManager.OnIngClicked -= TapIngredient;
    }

    /// <summary>
    /// Handles one tap on the board, ignored while paused (time scale 0) and outside SELLING. It
    /// counts the tap, checks it against the chosen customer's remaining needs and refills the slot
    /// with a different ingredient. Once the order is complete, it scores the order and moves on to
    /// the next customer.
    /// </summary>
    void TapIngredient(RaycastHit2D hitInfo)
    {
        if (Time.timeScale == 0)
        {
            return;
        }
        switch (gameplayState)
        {
            case GameplayState.START:
                break;
            case GameplayState.SELLING:
                Debug.Log(hitInfo.collider.tag);
                if (hitInfo.collider.tag == "Ingredient")
                {
                    particleController.PlayParticleManyTimes("Particle - Ingredient", hitInfo.collider.transform.position);
                    TheSoundManager.Instance.PlaySfx("Item5B");
                    // The collider stays off until the refill tween completes, so the slot cannot
                    // be hit again mid-animation.
                    hitInfo.collider.enabled = false;
                    IngredientModel tappedIng = hitInfo.collider.GetComponent<Ingredient>().ingredientData;
                    //負責tapIngList
                    //怕null
                    List<Dictionary<IngredientModel, int>> tempTapDictList = new List<Dictionary<IngredientModel, int>>();
                    // On a customer's first tap, a zero entry is added, which the increment below
                    // turns into 1; a later new ingredient gets a fresh entry set to 1.
                    if (!tapIngEachCustomerList[currentCustIndex].Any())
                    {
                        tapIngEachCustomerList[currentCustIndex].Add(new Dictionary<IngredientModel, int>() { { tappedIng, 0 } });
                    }
                    if (tapIngEachCustomerList[currentCustIndex].Any(x => x.ContainsKey(tappedIng)) && currentCustIndex < tapIngEachCustomerList.Count)
                    {
                        tempTapDictList = tapIngEachCustomerList[currentCustIndex].Select(x => x).Where(x => x.ContainsKey(tappedIng)).ToList();
                        int index = tapIngEachCustomerList[currentCustIndex].IndexOf(tempTapDictList[0]);

                        tapIngEachCustomerList[currentCustIndex][index][tappedIng] += 1;
                    }
                    else
                    {
                        Dictionary<IngredientModel, int> tempDict = new Dictionary<IngredientModel, int>() {
                        { tappedIng,1 }
                    };
                        tapIngEachCustomerList[currentCustIndex].Add(tempDict);
                    }
                    //負責ingEachCustomerList
                    //怕null
                    if (!undecideCustomer.Contains(currentCustomerList[currentCustIndex].GetComponent<Customer>()) && currentCustIndex < ingEachCustomerList.Count && ingEachCustomerList[currentCustIndex].Any(x => x.ContainsKey(tappedIng)))
                    {
                        // Reached only for a decided customer whose order includes the tapped
                        // ingredient; undecided customers and ingredients outside the order go to
                        // the wrong-tap branch below.
                        List<Dictionary<IngredientModel, int>> tempDictList = ingEachCustomerList[currentCustIndex].Select(x => x).Where(x => x.ContainsKey(tappedIng)).ToList();
                        int index = ingEachCustomerList[currentCustIndex].IndexOf(tempDictList[0]);
                        bool containsKey = ingEachCustomerList[currentCustIndex].Any(x => x.ContainsKey(tappedIng));
                        // A needed ingredient lowers its remaining count. One whose count is
                        // already zero is an extra and counts as wrong: the combo resets and
                        // DecreasePatienceTime(5) is applied.
                        if (containsKey && ingEachCustomerList[currentCustIndex][index][tappedIng] > 0)
                        {
                            ingEachCustomerList[currentCustIndex][index][tappedIng] -= 1;
                            UIController.Instance.UpdateRecipe();
                        }
                        else if (containsKey && ingEachCustomerList[currentCustIndex][index][tappedIng] <= 0)
                        {
                            wrongCountEachCust[currentCustIndex]++;
                            comboCount = 0;
                            UIController.Instance.UpdateComboUI(comboCount);
                            currentCustomerList[currentCustIndex].GetComponent<Customer>().DecreasePatienceTime(5);
                            UIController.Instance.ShowWrongIndicator();
                        }
                        //status key <ing name,count>
                        if (!ingEachCustomerList[currentCustIndex].Where(x => x.Any(y => y.Value > 0)).Any())
                        {
                            // All counts at zero mark the order complete and extend the combo; the
                            // scoring block below reads this flag.
                            orderFulfilledList[currentCustIndex] = true;
                            comboCount++;
                            UIController.Instance.UpdateComboUI(comboCount);
                        }
                    }
                    else if (currentCustIndex < wrongCountEachCust.Count)
                    {
                        // Wrong tap: the same penalty as an extra ingredient.
                        wrongCountEachCust[currentCustIndex]++;
                        currentCustomerList[currentCustIndex].GetComponent<Customer>().DecreasePatienceTime(5);
                        UIController.Instance.ShowWrongIndicator();
                        comboCount = 0;
                        UIController.Instance.UpdateComboUI(comboCount);
                    }

                    //---------------------------------------------
                    int tempIngIndex = ingredientDataList.IndexOf(tappedIng);
                    // The slot refills with a random stage ingredient other than the one just
                    // tapped; e.g. with five stage ingredients, it draws from the other four.
                    List<IngredientModel> templist = new List<IngredientModel>(ingredientDataList);
                    templist.Remove(templist[tempIngIndex]);
                    int random = UnityEngine.Random.Range(0, templist.Count);
                    hitInfo.collider.GetComponent<Ingredient>().ingredientData = templist[random];
                    // Spring-scales the slot to 1.5, then swaps the sprite, shrinks the slot to
                    // half size and grows it back before re-enabling the collider.
                    LeanTween.scale(hitInfo.collider.gameObject, new Vector3(1.5f, 1.5f), 0.3f).setEaseSpring().setOnComplete(() =>
                    {
                        hitInfo.collider.GetComponent<Ingredient>().ChangeSprite();
                        hitInfo.collider.gameObject.transform.localScale = new Vector3(0.5f, 0.5f);
                        LeanTween.scale(hitInfo.collider.gameObject, new Vector3(1.006503f, 1.006503f), 0.3f);
                        hitInfo.collider.enabled = true;
                        templist = null;
                    });
                }
                bool isOrderFulfilled = (currentCustIndex < orderFulfilledList.Count && orderFulfilledList[currentCustIndex]);
                // Keeps the served index for the order UI, because currentCustIndex resets to 0
                // below.
                int tempCustIndex = currentCustIndex;
                if (isOrderFulfilled)
                {
                    TheSoundManager.Instance.PlaySfx("Item5A");
                    choosenCustomer.PlayCustomerVoice(2);
                    float tierMultiplier = 0.5f;
                    // Less remaining patience lowers the tier: above 0.375 gives 0.75, above 0.2
                    // gives 0.66, above 0.125 gives 0.6, and anything lower keeps 0.5.
                    float patienceFraction = choosenCustomer.patienceTime / choosenCustomer.patience;
                    if (patienceFraction > 0.375f)
                    {
                        tierMultiplier = 0.75f;
                    }
                    else if (patienceFraction > 0.2f)
                    {
                        tierMultiplier = 0.66f;
                    }
                    else if (patienceFraction > 0.125f)
                    {
                        tierMultiplier = 0.6f;
                    }
                    // Worked example: price 100, tier 0.75 and comboMultiplier 2 give round(100 ×
                    // 0.75 × 2) = 150 below the goal; at or above goalScore the multiplier is
                    // halved, giving 75.
                    int earnedScore = 0;
                    if (score >= goalScore)
                    {
                        earnedScore = Mathf.RoundToInt((float)choosenCustomer.choosenDish.price * tierMultiplier * (comboMultiplier / 2));
                    }
                    else
                    {
                        earnedScore = Mathf.RoundToInt((float)choosenCustomer.choosenDish.price * tierMultiplier * (comboMultiplier));
                    }
                    // From the second consecutive order on, the combo adds comboCount tenths of
                    // the score; e.g. comboCount 3 adds 30%, so 150 becomes 195.
                    if (comboCount > 1)
                    {
                        earnedScore += Mathf.RoundToInt(comboCount / 10f * earnedScore);
                    }
                    score += earnedScore;
                    // The served customer leaves all five parallel lists at the same index.
                    currentCustomerList.Remove(choosenCustomer.gameObject);
                    ingEachCustomerList.Remove(ingEachCustomerList[currentCustIndex]);
                    tapIngEachCustomerList.RemoveAt(currentCustIndex);
                    orderFulfilledList.RemoveAt(currentCustIndex);
                    wrongCountEachCust.RemoveAt(currentCustIndex);
                    GameObject tempChoosen = choosenCustomer.gameObject;
                    // The despawn waits one second, although the customer is already gone from the
                    // lists.
                    LeanTween.delayedCall(1, () =>
                    {
                        LeanPool.Despawn(tempChoosen, 0);
                    });
                    // Service continues with the front of the queue; an empty queue returns to
                    // WALKING so the next group's countdown runs.
                    if (currentCustomerList.Count > 0)
                    {
                        choosenCustomer = currentCustomerList[0].GetComponent<Customer>();
                        currentCustIndex = 0;
                        UIController.Instance.UpdateRecipe();
                        int randVoice = UnityEngine.Random.Range(0, 2);
                        choosenCustomer.PlayCustomerVoice(randVoice);
                        choosenCustomer.orderVoice = true;
                    }
                    else
                    {
                        choosenCustomer = null;
                        gameplayState = GameplayState.WALKING;
                    }
                    UIController.Instance.UpdateScoreUI();
                    UIController.Instance.UpdateRecipe();
                    if (currentCustomerList.Count > 0)
                    {
                        queueManager.UpdateQueue(currentCustomerList);
                    }
                    UIController.Instance.UpdateOrderUI(tempCustIndex, true);
                }
                break;
            case GameplayState.WALKING:
                break;
            case GameplayState.END:
                break;
        }
    }

    /// <summary>
    /// Round clock that ticks once per scaled-time second, so it stops while paused. A gameDuration
    /// of 120 reaches 0 on the 120th tick, about 119 seconds later. The coroutine then sets END,
    /// hands score and goal to Evaluation and stops.
    /// </summary>
    IEnumerator PlayGameDuration()
    {
        while (true)
        {
            gameDuration--;
            clockTime += 1;
            if (gameDuration < 1)
            {
                gameDuration = 0;
                gameplayState = GameplayState.END;
                Evaluation.Instance.EvaluateStage(score, goalScore);
                yield break;
            }
            yield return new WaitForSeconds(1f);
        }
    }

    bool IsStageCustomer(GameObject prefab)
    {
        return prefab.GetComponent<Customer>() != null && stageData.customerUniqueIDList.Contains(prefab.GetComponent<Customer>().customerID);
    }

    /// <summary>
    /// Consumables are excluded even when the stage lists them, and stage ingredients are matched
    /// by ingName.
    /// </summary>
    bool IsStageIngredient(IngredientModel ingredient)
    {
        return ingredient.type != IngredientModel.IngredientType.CONSUMABLE && stageData.ingredientDataList.Contains(ingredient.ingName);
    }

    /// <summary>
    /// Needs at least one energy. It restores normal time, reloads the Gameplay scene, unloads all
    /// asset bundles along with the objects loaded from them, pauses all tweens and resets
    /// particles. Without energy, it shows the get-more-life prompt.
    /// </summary>
    public void RestartGame()
    {
        if (DataManager.activeUser.energy > 0)
        {
            Time.timeScale = 1;
            //resume game back to start gameplay
            gameplayState = GameplayState.START;
            SceneLoader.Instance.LoadScene("Gameplay");
            AssetBundle.UnloadAllAssetBundles(true);
            LeanTween.pauseAll();
            particleController.ResetParticles();
        }
        else
        {
            StatusManager.Instance.statusUI.ShowGetMoreLife();
        }
    }

    /// <summary>
    /// true freezes time, saves gameplayState and parks it at START, stops every AudioSource, shows
    /// a banner ad and slides the dialog in. false slides the dialog out and restores time, state
    /// and the hidden banner.
    /// </summary>
    public void PauseGame(bool pause)
    {
        if (pause)
        {
            isPause = true;
            GameObject panel = PausePanel.transform.Find("Pause Dialog Panel").gameObject;
            Vector3 pos = panel.GetComponent<RectTransform>().localPosition;
            PausePanel.SetActive(true);
            // Estimated-time tweens keep animating while the time scale is 0.
            LeanTween.value(gameObject, (Vector3 val) =>
            {
                panel.GetComponent<RectTransform>().localPosition = val;
            }, pos, new Vector3(0, 0, 0), 0.5f).setEaseInOutBack().setUseEstimatedTime(true).setOnComplete(() =>
            {

                // The close action is installed only after the slide-in finishes; it slides the
                // dialog up to y 1567 and then does the same resume as PauseGame(false).
                PausePanel.GetComponent<WindowElement>().CloseAction = () =>
                {
                    LeanTween.value(gameObject, (Vector3 val) =>
                    {
                        panel.GetComponent<RectTransform>().localPosition = val;
                    }, panel.GetComponent<RectTransform>().localPosition, new Vector3(0, 1567, 0), 0.5f).setEaseInOutBack().setUseEstimatedTime(true).setOnComplete(() =>
                    {
                        PausePanel.SetActive(false);
                        Time.timeScale = 1;
                        gameplayState = this.stateBeforePause;
                        AdsManager.Instance.HideBannerAds();
                        isPause = false;
                        WindowManager.Instance.RemoveWindow(PausePanel.GetComponent< WindowElement>());
                    });
                };
            });
            Time.timeScale = 0;
            // Saved before gameplayState is parked at START below, so resuming restores the state
            // that was running.
            stateBeforePause = gameplayState;
            //Audio
            TheSoundManager.Instance.BGM.Stop();
            TheSoundManager.Instance.BoosterBGM.Stop();
            TheSoundManager.Instance.sfx.Stop();
            TheSoundManager.Instance.VoiceAudioSource.Stop();
            AudioSource[] allAudio = FindObjectsOfType<AudioSource>();
            foreach (AudioSource audios in allAudio)
            {
                audios.Stop();
            }
            gameplayState = GameplayState.START;
            AdsManager.Instance.ShowBannerAd();
        }
        else
        {

            GameObject panel = PausePanel.transform.Find("Pause Dialog Panel").gameObject;
            Vector3 pos = panel.GetComponent<RectTransform>().localPosition;
            LeanTween.value(gameObject, (Vector3 val) =>
            {
                panel.GetComponent<RectTransform>().localPosition = val;
            }, pos, new Vector3(0, 1567, 0), 0.5f).setEaseInOutBack().setUseEstimatedTime(true).setOnComplete(() =>
            {

                PausePanel.SetActive(false);

            });
            Time.timeScale = 1;
            gameplayState = this.stateBeforePause;
            AdsManager.Instance.HideBannerAds();
            isPause = false;
            // Clears the close action so closing the window later does not run the resume a second
            // time.
            PausePanel.GetComponent<WindowElement>().CloseAction = () =>
            {
            };
            WindowManager.Instance.RemoveWindow(PausePanel.GetComponent<WindowElement>());
        }
    }

    /// <summary>
    /// Quit asks for confirmation unless the round has ended, then loads Home with time restored
    /// and bundles unloaded. Restart asks first and then calls RestartGame.
    /// </summary>
    public void PauseGameConfirmation(string type)
    {
        if (type == "Quit")
        {
            if (gameplayState != GameplayState.END)
            {
                ModalPanel.Instance.MessageBox(null, LeanLocalization.GetTranslationText("Are you sure?"), LeanLocalization.GetTranslationText("Are you sure you want to exit?"), () =>
                {
                    SceneLoader.Instance.LoadScene("Home");
                    LeanTween.pauseAll();
                    particleController.ResetParticles();
                    Time.timeScale = 1;
                    //resume everything and go back to home, unload all asset and etc
                    AssetBundle.UnloadAllAssetBundles(true);
                }, null, null, null, false);
            }
            else
            {
                SceneLoader.Instance.LoadScene("Home");
                LeanTween.pauseAll();
                particleController.ResetParticles();
                Time.timeScale = 1;
                //resume everything and go back to home, unload all asset and etc
                AssetBundle.UnloadAllAssetBundles(true);
            }
        }
        else if (type == "Restart")
        {
            ModalPanel.Instance.MessageBox(null, LeanLocalization.GetTranslationText("Are you sure?"), LeanLocalization.GetTranslationText("Are you sure you want to restart?"), RestartGame, null, null, null, false);
        }
        else if (type == "Continue")
        {
            // Continue waits two seconds, then grants a retry with 75% of the stage duration (e.g.
            // 120 becomes 90), restarts the clock coroutine and returns to WALKING for a new
            // group.
            AdsManager.Instance.HideBannerAds();
            LeanTween.delayedCall(2, () =>
            {
                retryCount++;
                gameDuration = Mathf.RoundToInt((float)stageData.gameDuration * 0.75f);
                StartCoroutine(PlayGameDuration());
                UIController.Instance.PlayClockAnimation(true);
                gameplayState = GameplayState.WALKING;
            });
        }
        else if (type == "Share")
        {
            FacebookManager.THIS.SetShareCallback(() => { });
            FacebookManager.THIS.Share();
        }
    }

    /// <summary>
    /// Keeps a customer undecided for a share of its patience rolled between minThinkingTime and
    /// maxThinkingTime percent. E.g. a roll of 20 with patience 30 gives 6, counted down once per
    /// second, so the customer decides after about 6 seconds. The coroutine then removes the
    /// customer from undecideCustomer and refreshes the recipe.
    /// </summary>
    IEnumerator DecideMenu(Customer tempCust)
    {
        //set delay time
        float delayFraction = UnityEngine.Random.Range(minThinkingTime, maxThinkingTime) / 100;
        float delayTime = delayFraction * tempCust.patience;
        while (true)
        {
            // Any active durational booster ends the thinking at once; FindObjectsOfType runs once
            // a second while the customer waits.
            var activeBooster = FindObjectsOfType<Booster>().Any(x => x.active && x.type == Booster.BoosterType.Durational);
            if (delayTime < 1 || activeBooster)
            {
                undecideCustomer.Remove(tempCust);
                UIController.Instance.UpdateRecipe();
                yield break;
            }
            delayTime--;
            yield return new WaitForSeconds(1);
        }
    }
}
