/*
 * Scene-wide singleton that drives the gameplay HUD: the recipe for the current customer, the
 * order slots, score, clock, combo and the wrong-dish flash. When build index 2 loads, it looks up
 * its scene objects by name, tag and type and caches them. The update methods then read
 * GameController.Instance and write to those cached objects, so that lookup must run first. Order
 * and recipe slots are sorted by name, so orderHolder[i] lines up with currentCustomerList[i] and
 * ingEachCustomerList[i], and recipeHolderList[i] lines up with ingredient entry i.
 * GameController's currentCustIndex selects the customer, the slot and the ingredient list
 * together.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIController : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake. Any later copy destroys its GameObject, so only one instance stays.
    /// </summary>
    public static UIController Instance = null;
    public GameObject LoadingScreen;

    public GameObject dishHolder;
    /// <summary>
    /// Recipe slots sorted by name. Child 0 holds the ingredient Image and child 1 the count Text.
    /// </summary>
    private List<GameObject> recipeHolderList;
    /// <summary>
    /// One GameObject per OrderUI slot, sorted by name so slot i shows customer i.
    /// </summary>
    private List<GameObject> orderHolder;

    private Text scoreText;
    private Image scoreFill;
    private int score;

    private Image dishWrongIndicator;

    private ClockUI clock;
    /// <summary>
    /// Only looked up in OnLevelWasLoaded, unlike clock, which Initialize also sets.
    /// </summary>
    private ScoreUI scoreUI;
    /// <summary>
    /// Found lazily the first time UpdateComboUI runs.
    /// </summary>
    private ComboUI comboUI;

    private void Awake()
    {
        //check if instance already exists
          if (Instance == null)
        {
            Instance = this;
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }

    }
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public async void PrepareUI()
    {
        await Initialize();
    }

    private IEnumerator Initialize()
    {
        // Gathers the GAMEPLAY references so one Any call can test all of them for null.
        List<object> UIObject = new List<object>();

        // Only GAMEPLAY does work here; the other states do no lookups.
        switch (GameManager.gameState)
        {
            case GameManager.GameState.HOME:
                break;

            case GameManager.GameState.GAMEPLAY:
                score = GameController.Instance.score;
                dishWrongIndicator = GameObject.Find("Dish Recipe Area").transform.Find("Wrong Indicator").GetComponent<Image>();
                dishHolder = GameObject.Find("Dish Icon");
                recipeHolderList = GameObject.FindGameObjectsWithTag("Recipe").OrderBy(x => x.name).ToList();

                orderHolder = FindObjectsOfType<OrderUI>().OrderBy(x => x.gameObject.name).Select(x => x.gameObject).ToList();
                clock = FindObjectOfType<ClockUI>();

                UIObject.Add(score);
                UIObject.Add(dishHolder);
                UIObject.Add(dishWrongIndicator);
                UIObject.Add(recipeHolderList);
                UIObject.Add(orderHolder);
                UIObject.Add(scoreFill);
                UIObject.Add(scoreText);
                UIObject.Add(clock);

                bool stillNull = UIObject.Any(x => x == null);

                while (stillNull)
                {
                Debug.Log(UIObject[0]);
                    yield return null;
                }
                Debug.Log("Not Null");
                yield return null;

                break;

            case GameManager.GameState.SHOP:
                break;

            case GameManager.GameState.END:
                break;
        }
    }

    /// <summary>
    /// Runs after each scene load. Only build index 2 gets the gameplay lookups, which depend on
    /// the names Dish Recipe Area, Wrong Indicator and Dish Icon and on the Recipe tag.
    /// </summary>
    void OnLevelWasLoaded(int level)
    {
        if (level == 2)
        {
            score = GameController.Instance.score;
            dishWrongIndicator = GameObject.Find("Dish Recipe Area").transform.Find("Wrong Indicator").GetComponent<Image>();
            dishHolder = GameObject.Find("Dish Icon");
            // Sorting by name gives a fixed slot order, since FindGameObjectsWithTag makes no
            // promise about the order it returns.
            recipeHolderList = GameObject.FindGameObjectsWithTag("Recipe").OrderBy(x => x.name).ToList();

            orderHolder = FindObjectsOfType<OrderUI>().OrderBy(x => x.gameObject.name).Select(x => x.gameObject).ToList();
            // scoreUI is only looked up here, so UpdateScoreUI needs this scene load to have
            // happened.
            scoreUI = FindObjectOfType<ScoreUI>();
            clock = FindObjectOfType<ClockUI>();
        }
    }

    public void InitializeUI()
    {
        switch (GameManager.gameState)
        {
            case GameManager.GameState.HOME:
                break;

            case GameManager.GameState.GAMEPLAY:
                break;

            case GameManager.GameState.SHOP:
                break;

            case GameManager.GameState.END:
                break;
        }
    }

    /// <summary>
    /// Play the clock animation
    /// </summary>
    /// <param name="play"></param>
    public void PlayClockAnimation(bool play)
    {
        // Stopping passes 0. Playing passes the reciprocal of gameDuration, e.g. 0.0125 for a
        // duration of 80.
        float val = 0;

        if (play){
            val = (1f / GameController.Instance.gameDuration);
        }
        clock.PlayClockAnimation(play,val);
    } 

    /// <summary>
    /// Update score UI bar
    /// </summary>
    public void UpdateScoreUI()
    {
        // Depends on scoreUI found by OnLevelWasLoaded.
        scoreUI.UpdateScore();
    }

    /// <summary>
    /// Update satisfaction UI (Happy -> Tolerable)
    /// </summary>
    public void UpdateSatisfactionUI()
    {
        // Every slot refreshes its gauge, whatever customer it currently holds.
        for (int i = 0; i < orderHolder.Count; i++)
        {
            orderHolder[i].GetComponent<OrderUI>().UpdateSatisfactionGauge();
        }

    }

    /// <summary>
    /// Show wrong indicator (Red screen color)
    /// </summary>
    public void ShowWrongIndicator()
    {
        // The same index picks the customer and its order slot, relying on the two lists being
        // aligned.
        int currentIndex = GameController.Instance.currentCustIndex;
        Customer cust = GameController.Instance.currentCustomerList[currentIndex].GetComponent<Customer>();
        orderHolder[currentIndex].GetComponent<OrderUI>().WrongIndicatorUI(cust);

        // Fades the indicator's alpha from 0 to 0.5 over 0.07 s and ping-pongs back, keeping its
        // RGB, for a short flash.
        LeanTween.value(gameObject, (Color val) =>
        {
            dishWrongIndicator.color = val;
            Debug.Log("Wrong");
        }, new Color(dishWrongIndicator.color.r, dishWrongIndicator.color.g, dishWrongIndicator.color.b, 0), new Color(dishWrongIndicator.color.r, dishWrongIndicator.color.g, dishWrongIndicator.color.b, 0.5f), 0.07f).setLoopPingPong(2);
    }

    /// <summary>
    /// Update the order UI
    /// </summary>
    /// <param name="lastIndex"></param>
    /// <param name="hasServed"></param>
    public void UpdateOrderUI(int lastIndex, bool hasServed)
    {
        float delay = 0;
        // A served order first sends a coin particle from its slot to the Progress Bar, and the
        // slots refresh 0.2 s later.
        if (hasServed)
        {
            RectTransform orderSlot = orderHolder[lastIndex].GetComponent<RectTransform>();
            RectTransform progressBar = GameObject.Find("Progress Bar").GetComponent<RectTransform>();
            delay = 0.2f;
            // The particle's own delay is delay - 0.2f, which is 0 here, so it starts at once.
            GameController.Instance.particleController.PlayUIParticleMove("UIParticle - Coin", orderSlot.position, progressBar.position, true, delay - 0.2f);

        }

        LeanTween.delayedCall(delay, () =>
        {
            // firstEmptySlot ends one past the last slot refilled, and slots from there on are
            // emptied. With 4 slots, 2 customers and lastIndex 1, slot 1 is refilled,
            // firstEmptySlot becomes 2 and slots 2–3 are cleared. Slots before lastIndex are not
            // touched.
            int firstEmptySlot = lastIndex;

            for (int i = lastIndex; i < GameController.Instance.currentCustomerList.Count; i++)
            {
                // Customers past the last slot get no slot and are skipped.
                if (i < orderHolder.Count)
                {
                    Customer newCust = GameController.Instance.currentCustomerList[i].GetComponent<Customer>();
                    orderHolder[i].GetComponent<OrderUI>().RenewCustomer(newCust);
                    orderHolder[i].transform.Find("Customer Icon").GetComponent<Button>().interactable = true;
                    firstEmptySlot++;
                }
            }

            // Clearing only happens when there are more slots than customers. Cleared slots get a
            // null customer and a disabled icon button.
            if (orderHolder.Count > GameController.Instance.currentCustomerList.Count)
            {
                for (int i = firstEmptySlot; i < orderHolder.Count; i++)
                {
                    orderHolder[i].GetComponent<OrderUI>().RenewCustomer(null);
                    orderHolder[i].transform.Find("Customer Icon").GetComponent<Button>().interactable = false;
                }
            }
        });
    }
    /// <summary>
    /// Clear the recipe
    /// </summary>
    public void ClearRecipe()
    {
        // Hides the dish icon and blanks each recipe slot's icon and count.
        for (int i = 0; i < recipeHolderList.Count; i++)
        {
            dishHolder.SetActive(false);
            recipeHolderList[i].transform.GetChild(0).gameObject.SetActive(false);
            recipeHolderList[i].transform.GetChild(1).GetComponent<Text>().text = string.Empty;
        }
    }

    /// <summary>
    /// Update recipe
    /// </summary>
    public void UpdateRecipe()
    {
        // With no customers, only the dish icon is hidden.
        if (GameController.Instance.currentCustomerList.Count > 0)
        {
            int index = GameController.Instance.currentCustIndex;
            Customer currentCust = GameController.Instance.currentCustomerList[index].GetComponent<Customer>();

            // A customer in undecideCustomer has no dish yet, so the else branch shows the
            // thinking panel instead of a recipe.
            bool isUndecide = GameController.Instance.undecideCustomer.Any(x => x == currentCust);
            if (!isUndecide)
            {

                if (!dishHolder.activeInHierarchy)
                {
                    dishHolder.SetActive(true);
                }

                // A thinking panel left from the undecided phase is hidden once the customer has
                // chosen.
                if (orderHolder[index].GetComponent<OrderUI>().ThinkingPanel.activeInHierarchy)
                {
                    orderHolder[index].GetComponent<OrderUI>().ThinkingPanel.SetActive(false);
                }
                dishHolder.GetComponent<Image>().sprite = currentCust.choosenDish.dishSprite;
                // Each entry of the customer's ingredient list is a dictionary whose first pair is
                // read as ingredient and count. Slot i must exist in recipeHolderList for every
                // entry.
                int ingredientCount = GameController.Instance.ingEachCustomerList[index].Count;

                for (int i = 0; i < ingredientCount; i++)
                {
                    IngredientModel ingredientModel = GameController.Instance.ingEachCustomerList[index][i].Keys.FirstOrDefault();
                    int counter = GameController.Instance.ingEachCustomerList[index][i].Values.FirstOrDefault();

                    // A count above 1 shows the icon and number, e.g. 3 shows "3". A count of 1
                    // shows only the icon, and 0 or less hides the slot.
                    if (counter > 0 && counter != 1)
                    {
                        recipeHolderList[i].transform.GetChild(0).gameObject.SetActive(true);
                        recipeHolderList[i].transform.GetChild(0).GetComponent<Image>().sprite = ingredientModel.ingredientSprite;
                        recipeHolderList[i].transform.GetChild(1).GetComponent<Text>().text = counter.ToString();
                    }
                    else if (counter == 1)
                    {
                        recipeHolderList[i].transform.GetChild(0).gameObject.SetActive(true);
                        recipeHolderList[i].transform.GetChild(0).GetComponent<Image>().sprite = ingredientModel.ingredientSprite;
                        recipeHolderList[i].transform.GetChild(1).GetComponent<Text>().text = string.Empty;
                    }
                    else
                    {

                        recipeHolderList[i].transform.GetChild(0).gameObject.SetActive(false);
                        recipeHolderList[i].transform.GetChild(1).GetComponent<Text>().text = string.Empty;
                    }

                }
            }
            else
            {
                if (!orderHolder[index].GetComponent<OrderUI>().ThinkingPanel.activeInHierarchy)
                {
                    orderHolder[index].GetComponent<OrderUI>().ThinkingPanel.SetActive(true);
                }

                if (dishHolder.activeInHierarchy)
                {
                    dishHolder.SetActive(false);
                }
            }
        }
        else
        {
            dishHolder.SetActive(false);
        }

    }

    /// <summary>
    /// Update combo UI
    /// </summary>
    /// <param name="combo">Total combo value</param>
    public void UpdateComboUI(int combo)
    {
        // Cached after the first lookup, so later calls skip the scene search.
        if (comboUI == null)
        {
            comboUI = FindObjectOfType<ComboUI>();
        }
        comboUI.UpdateCombo(combo);
    }
}
