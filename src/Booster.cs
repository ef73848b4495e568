/*
 * Runs one booster slot on the play field. A click on it, delivered through
 * EventManager.OnIngClicked, activates it only when no other Booster is active. A OneTime booster
 * sends every customer button to OneTimeEffect, which adds effect to the clicked customer's
 * patience, spends one use and restores the buttons; clicking the booster again cancels instead. A
 * Durational booster sets every ingredient to one the current customer needs and repeats this on
 * each ingredient click. BoosterDuration counts effect down once per second, then reshuffles the
 * ingredients and spends the use. Each spent use is taken from both amount and the saved
 * BoosterModel with the same name.
 */
using System.Collections;
using System.Collections.Generic;
using RotaryHeart.Lib.PhysicsExtension;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using UnityEngine.EventSystems;

public class Booster : MonoBehaviour
{
    public string boosterName;
    public float effect;
    /// <summary>
    /// True while this booster's effect is pending or running; ClickInfo checks this flag on every
    /// Booster so only one runs at a time.
    /// </summary>
    public bool active;
    public float amount;
    /// <summary>
    /// Starting duration, kept fixed while effect counts down, so remaining time can be shown as a
    /// 0–1 fraction.
    /// </summary>
    float maxEffect;

    public Text boosterUICount;
    GameObject boosterDurationIndicator;
    Image boosterDurationFill;
    Text boosterDurationText;
    public BoosterType type;

    // Start is called before the first frame update
    void Start()
    {
        boosterDurationIndicator = GameObject.FindGameObjectWithTag("BoosterIndicator");
        boosterDurationFill = boosterDurationIndicator.GetComponent<Image>();
        boosterDurationText = boosterDurationIndicator.transform.Find("Text").GetComponent<Text>();
        // Tag lookup only finds active objects, so hiding the indicator a little later keeps it
        // findable by every Booster that starts in the same frame; BoosterDuration shows it again
        // on its first tick.
        LeanTween.delayedCall(0.1f, () => boosterDurationIndicator.SetActive(false));
        maxEffect = effect;
    }

    // Update is called once per frame
    void Update()
    {
    }

    void BoosterEffect()
    {
        switch (type)
        {
            case BoosterType.OneTime:

                break;
            case BoosterType.Durational:

                break;
        }
    }

    /// <summary>
    /// At zero or below, the text is left as it is and the counter's parent badge is hidden.
    /// </summary>
    public void UpdateCount()
    {
        if(amount > 0)
            boosterUICount.text = amount.ToString();
        else
        {
            boosterUICount.transform.parent.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The subscription lasts only while the object is enabled, so a spent booster that deactivates
    /// itself stops receiving clicks.
    /// </summary>
    void OnEnable()
    {
        EventManager.OnIngClicked += ClickInfo;
    }

    void OnDisable()
    {
        EventManager.OnIngClicked -= ClickInfo;
    }

    void ClickInfo(RaycastHit2D hit)
    {
        // Every Booster gets every click, so the hit object's name must match this one's for the
        // click to count here.
        if (hit.collider.tag == "Booster" && hit.collider.gameObject.name == gameObject.name && !active)
        {
            // FindObjectsOfType skips inactive objects, so spent, hidden boosters never block a
            // new activation.
            List<Booster> boosterUsed = FindObjectsOfType<Booster>().ToList();

            bool anyActive = boosterUsed.Any(x => x.active == (true));

            if (!anyActive)
            {
                active = true;
                switch (type)
                {
                    case BoosterType.OneTime:
                        GameController.Instance.particleController.PlayParticleAt("Particle - Booster", hit.collider.transform.position, false, true);
                        List<GameObject> cusBtnObj = GameObject.FindGameObjectsWithTag("CustomerButton").ToList();
                        for (int i = 0; i < cusBtnObj.Count; i++)
                        {
                            cusBtnObj[i].GetComponent<Button>().onClick.AddListener(OneTimeEffect);
                            cusBtnObj[i].GetComponent<Button>().onClick.SetPersistentListenerState(0, UnityEngine.Events.UnityEventCallState.Off); 
                        }
                        break;
                    case BoosterType.Durational:
                        GameController.Instance.particleController.PlayParticleAt("Particle - Booster", hit.collider.transform.position, false, true);
                        List<GameObject> ingObj = GameObject.FindGameObjectsWithTag("Ingredient").ToList();
                        ChangeIngredient();
                        StartCoroutine(BoosterDuration());
                        // Shuffling stays disabled for the whole duration and is enabled again
                        // when BoosterDuration ends.
                        GameObject.Find("Shuffle Button").GetComponent<Button>().interactable = false;
                        break;
                }
            }
        }
        else if (hit.collider.tag == "Booster" && hit.collider.gameObject.name == gameObject.name && active && type == BoosterType.OneTime)
        {
            // Cancels a pending OneTime booster without spending a use; the buttons go back to
            // their normal handler.
            List<GameObject> cusBtnObj = GameObject.FindGameObjectsWithTag("CustomerButton").ToList();
            for (int i = 0; i < cusBtnObj.Count; i++)
            {
                cusBtnObj[i].GetComponent<Button>().onClick.RemoveListener(OneTimeEffect);
                cusBtnObj[i].GetComponent<Button>().onClick.SetPersistentListenerState(0, UnityEngine.Events.UnityEventCallState.RuntimeOnly);
            }
            active = false;
            GameController.Instance.particleController.StopParticle("Particle - Booster");
        }
        else if (hit.collider.tag == "Ingredient" && active && type == BoosterType.Durational && GameController.Instance.currentCustomerList.Count > 0)
        {
            // Each ingredient click while the timer runs sets the ingredients again, for the
            // current customer index at that moment.
            ChangeIngredient();
        }
    }

    void OneTimeEffect()
    {
        if (GameController.Instance.currentCustomerList.Count > 0)
        {
            // Finds the button that was clicked; its parent's name is read as the index into
            // currentCustomerList, and a name that is not a number gives index 0.
            GameObject clickedCust = EventSystem.current.currentSelectedGameObject.transform.parent.gameObject;
            int.TryParse(clickedCust.name, out int clickedIndex);
            GameController.Instance.currentCustomerList[clickedIndex].GetComponent<Customer>().IncreasePatienceTime(effect);

            List<GameObject> cusBtnObj = GameObject.FindGameObjectsWithTag("CustomerButton").ToList();
            for (int i = 0; i < cusBtnObj.Count; i++)
            {
                cusBtnObj[i].GetComponent<Button>().onClick.RemoveListener(OneTimeEffect);
                cusBtnObj[i].GetComponent<Button>().onClick.SetPersistentListenerState(0, UnityEngine.Events.UnityEventCallState.RuntimeOnly);
            }
            active = false;
            GameController.Instance.particleController.StopParticle("Particle - Booster");
            amount--;
            // The saved model is changed separately because amount here may hold a clamped copy of
            // the saved count.
            DataManager.activeUser.boosterList.Select(x => x).Where(x => x.boosterName == boosterName).FirstOrDefault().amount--;
            UpdateCount();
            if (amount < 1)
            {
                gameObject.SetActive(false);
            }
            // Tells every active OrderUI that the booster is used up so it can refresh its sprite.
            OrderUI[] orderUI = FindObjectsOfType<OrderUI>();
            foreach (OrderUI order in orderUI)
            {
                order.ChangeSpriteAfterBooster();
            }
        }
    }

    void ChangeIngredient()
    {
        int custIndex = GameController.Instance.currentCustIndex;
        // Takes the first dictionary for the current customer that has an entry with a value above
        // 0; for example, [{A:0},{B:2,C:1}] picks the second one, and every ingredient then gets
        // its first key, B.
        Dictionary<IngredientModel, int> listIng = GameController.Instance.ingEachCustomerList[custIndex].Select(x => x).Where(x => x.Select(y => y).Where(y => y.Value > 0).FirstOrDefault().Value > 0).ToList().FirstOrDefault();
        List<GameObject> ingredient = GameController.Instance.ingredientList;

        for (int i = 0; i < ingredient.Count; i++)
            ingredient[i].GetComponent<Ingredient>().ingredientData = listIng.Keys.FirstOrDefault();
    }

    /// <summary>
    /// Each tick waits one second, shows the remaining value, then decrements it. With effect 10,
    /// the text counts 10 down to 0, and the booster ends once effect reaches -1.
    /// </summary>
    IEnumerator BoosterDuration()
    {
        while (true)
        {
            yield return new WaitForSeconds(1);
            if (!boosterDurationIndicator.activeInHierarchy)
            {
                boosterDurationIndicator.SetActive(true);
            }
            boosterDurationText.text = effect.ToString();
            effect--;
            float newEffect = effect / maxEffect;
            // Fraction bands set the colours: above 2/3 green, above 3/8 yellow, above 1/5 orange,
            // above 0.125 red; at or below 0.125 the previous tick's colours stay.
            if (newEffect > (2f / 3f))
            {
                boosterDurationText.color = new Color(0.29f, 0.5f, 0);
                boosterDurationFill.color = new Color(0, 1, 0);
            }
            else if (newEffect > (3f / 8f))
            {
                boosterDurationText.color = new Color(0.79f, 0.44f, 0);
                boosterDurationFill.color = new Color(1, 0.96f, 0);
            }
            else if (newEffect > (1f / 5f))
            {
                boosterDurationText.color = new Color(1, 0.43f, 0);
                boosterDurationFill.color = new Color(1, 0.43f, 0);
            }
            else if (newEffect > 0.125f)
            {
                boosterDurationText.color = new Color(1, 0, 0);
                boosterDurationFill.color = new Color(1, 0, 0);
            }
            // The fill is tweened over one second, the same length as the wait, so the bar moves
            // smoothly from tick to tick.
            LeanTween.value(gameObject, (float val) => { boosterDurationFill.fillAmount = val; }, boosterDurationFill.fillAmount, newEffect, (1));
            if (effect < 0)
            {
                // Ending resets the state in order: ingredients are reshuffled, Shuffle is enabled
                // again, the effect and indicator are hidden, and one use is spent before the slot
                // deactivates.
                active = false;
                GameController.Instance.ShuffleIngredient();
                GameObject.Find("Shuffle Button").GetComponent<Button>().interactable = true;
                GameController.Instance.particleController.StopParticle("Particle - Booster");
                boosterDurationIndicator.SetActive(false);
                amount--;
                DataManager.activeUser.boosterList.Select(x => x).Where(x => x.boosterName == boosterName).FirstOrDefault().amount--;
                UpdateCount();
                gameObject.SetActive(false);
                yield break;
            }
        }
    }

    /// <summary>
    /// OneTime applies once to a chosen customer; Durational runs on the per-second timer.
    /// </summary>
    public enum BoosterType
    {
        OneTime,
        Durational,
    }
}
