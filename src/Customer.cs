/*
 * Represents one queued customer. On enable it refills patience, resets satisfaction and picks a
 * random dish the chosen stage allows. While in one of the first three queue places, FixedUpdate
 * drains patienceTime toward zero. Other code can shift patienceTime by a percentage of full
 * patience, and the value is always clamped to 0..patience. An order voice plays once per enable
 * as patience passes a middle band, unless this is GameController's chosen customer.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using DigitalRuby.SoundManagerNamespace;

[RequireComponent(typeof(SpriteRenderer), typeof(AudioSource))]
public class Customer : MonoBehaviour {

    public int customerID;
    public List<DishModel> dishList;
    public DishModel choosenDish;
    public float patienceTime;
    public int currentQueueNumber;
    public AudioClip customerVoice;
    public List<AudioClip> customerVoices;
    private AudioSource customerAudio;

    public Sprite[] custSprites = new Sprite[4];
    public Sprite[] faceSprites = new Sprite[4];

    public float patience = 10f; // <--edit duration of how long customer will wait before leaving
    private float satisfaction = 6f; //how much satisfied this customer with the food
    public bool isAngry = false;
    public bool orderVoice = false;


    // Use this for initialization
    void Awake () {
        customerAudio = GetComponent<AudioSource>();
    }
	
	void Start () {
	}

    /// <summary>
    /// Process this customer by counting down their patience time and playing
    /// an order voice once partway through the wait.
    /// </summary>
    void FixedUpdate()
    {
        if (patienceTime > 0 && currentQueueNumber < 3)
        {
            //decrease patience time
            patienceTime -= Time.deltaTime;
            patienceTime = Mathf.Clamp(patienceTime, 0, patience);
            float progress = patienceTime / patience;
            // progress is the fraction of patience left. With patience 10 the band runs from about
            // 6.67 s down to 3.75 s remaining, and orderVoice limits the voice to once per enable.
            if (progress > 0.375f && progress < 0.666666666f && GameController.Instance.choosenCustomer != this && !orderVoice)
            {
                orderVoice = true;
                // Random.Range with int arguments excludes the maximum, so the index is 0 or 1,
                // and customerVoices needs at least two clips.
                int customerVoiceIndex = UnityEngine.Random.Range(0, 2);
                PlayCustomerVoice(customerVoiceIndex);
            }

        }
    }
    private void OnEnable()
    {
        patienceTime = patience;
        satisfaction = 6f;

        // Keeps dishes whose stageID is at most the chosen stage's and that have at least
        // MinIngredient ingredients. The loop below then drops any dish with an ingredient the
        // stage does not list.
        List<DishModel> availableDish = dishList.Select(x => x).Where(x => x.stageID <= DataManager.choosenStageData.stageID && x.ingredientDataList.Count >= DataManager.choosenStageData.MinIngredient).ToList();
        try
        {
            // Both loops iterate over ToList copies, so removing from availableDish inside them
            // does not disturb the enumerators. The break stops at the first missing ingredient.
            foreach (DishModel dish in availableDish.ToList())
            {
                foreach (IngredientModel ingredient in dish.ingredientDataList.ToList())
                {
                    if (!DataManager.choosenStageData.ingredientDataList.Contains(ingredient.ingName))
                    {
                        availableDish.Remove(dish);
                        break;
                    }
                }
            }
        }
        catch(System.Exception e)
        {
            Debug.Log(e);
        }

        // Needs at least one dish left; with an empty list, index 0 is out of range.
        int randDish = Random.Range(0, availableDish.Count);
        choosenDish = availableDish[randDish];
        isAngry = false;
        orderVoice = false;

    }
    public float GetSatisfaction()
    {
        return satisfaction;
    }
    public void PlayCustomerVoice(int index)
    {
        // Plays only while sound effects are enabled in GameManager's settings.
        if(GameManager.Instance.setting.PlaySfx)
        {
            customerAudio.clip = customerVoices[index];
            customerAudio.PlayOneShotSoundManaged(customerAudio.clip);
        }
        
    }

    public void DecreasePatienceTime(float percent)
    {
        // The percent is of full patience: with patience 10, DecreasePatienceTime(25) removes 2.5
        // s. The clamp then keeps the result at or above 0.
        float decreaseTime = (percent/100f) * patience;
        patienceTime -= decreaseTime;
        patienceTime = Mathf.Clamp(patienceTime, 0, patience);
    }
    public void IncreasePatienceTime(float percent)
    {
        float increaseTime = (percent / 100f) * patience;
        patienceTime += increaseTime;
        patienceTime = Mathf.Clamp(patienceTime, 0, patience);
    }
}
