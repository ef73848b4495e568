/*
 * Drives one customer's order bubble: each frame it fills a patience gauge and, as the patience
 * fraction falls through four bands, swaps the bubble face, gauge colour and the customer's body
 * sprite. Per-band flags make each band apply once per customer until RenewCustomer resets them.
 * WrongIndicatorUI sets the wrong flag, which pauses band changes during a short flash.
 * ChangeSpriteAfterBooster repaints the current band without checking the flags.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class OrderUI : MonoBehaviour
{
#region Properties

    public Customer customer;
    public Sprite defaultCustIcon;
    public GameObject QuestionMark;
    public GameObject ThinkingPanel;
    private Image faceIcon;
    private Image gaugeImage;
    [SerializeField] private Image satisfactionGauge;
    private Image wrongIndicator;

    /// <summary>
    /// While true, every band branch in Update and ChangeSpriteAfterBooster is skipped.
    /// </summary>
    private bool wrong = false;
    /// <summary>
    /// Band latches: once a band is applied, its flag stays true until RenewCustomer, so sprites
    /// are not reassigned every frame.
    /// </summary>
    private bool green = false;
    private bool yellow = false;
    private bool orange = false;
    private bool red = false;

#endregion
    private void Awake()
    {
        // The face and indicator children must carry exactly these names, or Find returns null and
        // GetComponent throws.
        gaugeImage = gameObject.GetComponent<Image>();
        faceIcon = transform.Find("Customer Icon").GetComponent<Image>();
        wrongIndicator = transform.Find("Wrong Indicator").GetComponent<Image>();
    }
    private void Start() 
    {
    
    }

    void Update()
    {
        if(customer!=null)
        {
            if(GameController.Instance.undecideCustomer.Any(x => x == customer))
            {
                if(QuestionMark.activeInHierarchy == false)
                {
                    QuestionMark.SetActive(true);
                }
            }
            else
            {
                QuestionMark.SetActive(false);
            }

            // Once patience reaches zero, the gauge and sprites keep their last state.
            if(customer.patienceTime > 0)
            {
                // Fraction of patience left, 0..1. With patience 30 and patienceTime 12 it is 0.4,
                // the yellow band.
                float patienceFraction = customer.patienceTime/customer.patience;
                gaugeImage.fillAmount = patienceFraction;
                // Bands are above 0.6667 green (index 0), 0.375 to 0.6667 yellow (1), 0.2 to 0.375
                // orange (2) and below 0.2 red (3); a fraction exactly at 0.375 or 0.2 matches
                // none. A band entered while wrong was true applies on the first frame after it
                // clears, since its flag was never set.
                if(patienceFraction > 0.6666667f && wrong == false && green == false)
                {
                    green = true;
                    faceIcon.sprite = customer.faceSprites[0];
                    gaugeImage.color = new Color32(0,255,0,255);

                    customer.gameObject.GetComponent<SpriteRenderer>().sprite = customer.custSprites[0];
                    Debug.Log("Green");
                }
                else if(patienceFraction > 0.375f && patienceFraction < 0.6666667f && wrong == false && yellow == false)
                {
                    yellow = true;
                    faceIcon.sprite = customer.faceSprites[1];
                    gaugeImage.color = new Color(1f, 0.96f, 0f);

                    customer.gameObject.GetComponent<SpriteRenderer>().sprite = customer.custSprites[1];
                }
                else if(patienceFraction > 0.2f && patienceFraction < 0.375f && wrong == false && orange == false)
                {
                    orange = true;
                    faceIcon.sprite = customer.faceSprites[2];
                    gaugeImage.color = new Color(1f, 0.43f, 0f);

                    customer.gameObject.GetComponent<SpriteRenderer>().sprite = customer.custSprites[2];
                }
                else if(patienceFraction < 0.2f && wrong == false && red == false)
                {
                    red = true;
                    faceIcon.sprite = customer.faceSprites[3];
                    gaugeImage.color = new Color32(255,0,0,255);

                    customer.gameObject.GetComponent<SpriteRenderer>().sprite = customer.custSprites[3];

                    // isAngry lives on the customer, so the angry voice plays once per customer
                    // even though the red flag is reset on each bubble assignment.
                    if(!customer.isAngry)
                    {
                        customer.PlayCustomerVoice(3);
                        customer.isAngry = true;
                    }
                }
            }
        }
        else
        {
            QuestionMark.SetActive(false);
        }
    }

    /// <summary>
    /// Repaints the current band at once and leaves the flags as they are. Update alone would not,
    /// for example, return a fraction raised from 0.3 to 0.8 to green if green was already latched.
    /// No voice is played, and the gauge fill is left to Update.
    /// </summary>
    public void ChangeSpriteAfterBooster()
    {
        if(customer!=null)
        {
            float patienceFraction = customer.patienceTime/customer.patience;
            if(patienceFraction > 0.6666667f && wrong == false)
            {
                faceIcon.sprite = customer.faceSprites[0];
                gaugeImage.color = new Color32(0,255,0,255);

                customer.gameObject.GetComponent<SpriteRenderer>().sprite = customer.custSprites[0];
                Debug.Log("Green");
            }
            else if(patienceFraction > 0.375f && patienceFraction < 0.6666667f && wrong == false)
            {
                faceIcon.sprite = customer.faceSprites[1];
                gaugeImage.color = new Color(1f, 0.96f, 0f);

                customer.gameObject.GetComponent<SpriteRenderer>().sprite = customer.custSprites[1];
            }
            else if(patienceFraction > 0.2f && patienceFraction < 0.375f && wrong == false)
            {
                faceIcon.sprite = customer.faceSprites[2];
                gaugeImage.color = new Color(1f, 0.43f, 0f);

                customer.gameObject.GetComponent<SpriteRenderer>().sprite = customer.custSprites[2];
            }
            else if(patienceFraction < 0.2f && wrong == false)
            {
                faceIcon.sprite = customer.faceSprites[3];
                gaugeImage.color = new Color32(255,0,0,255);

                customer.gameObject.GetComponent<SpriteRenderer>().sprite = customer.custSprites[3];
            }
        }
    }

    /// <summary>
    /// Both paths zero the gauge, which Update refills next frame for a live customer. Both also
    /// reset the band flags so each band of the new customer applies once; wrong is left as is.
    /// </summary>
    public void RenewCustomer(Customer cust)
    {   
        if(cust != null)
        {
            customer = cust;
            faceIcon.sprite = cust.faceSprites[0];
            // Child 0 pops in from scale zero to full over 0.2 s.
            transform.GetChild(0).GetComponent<RectTransform>().localScale = new Vector3(0,0,0);
            LeanTween.scale(transform.GetChild(0).GetComponent<RectTransform>(),new Vector3(1,1),0.2f);
            gaugeImage.fillAmount = 0;
        }
        else
        {
            customer = null;
            gaugeImage.fillAmount = 0;
            faceIcon.sprite = defaultCustIcon;
        }
        green = false;
        yellow = false;
        orange = false;
        red = false;
    }

    public void WrongIndicatorUI(Customer cust)
    {
        if(cust == customer)
        {
            wrongIndicator.gameObject.SetActive(true);
            wrong = true;
            int spriteIndex = 0;
            // spriteIndex records the band at call time for the restore after the flash: a
            // fraction of 0.5 gives 1, and a value exactly on a bound falls to 3.
            float patienceFraction = customer.patienceTime/customer.patience;
            if(patienceFraction > 0.6666667f)
            {
                spriteIndex = 0;
            }
            else if(patienceFraction > 0.375f && patienceFraction < 0.6666667f)
            {
                spriteIndex = 1;
            }
            else if(patienceFraction > 0.2f && patienceFraction < 0.375f)
            {
                spriteIndex = 2;
            }
            else
            {
                spriteIndex = 3;
            }

            Debug.Log(spriteIndex);
            // During the flash, the face shows index 2 and the body index 3 whatever the band.
            faceIcon.sprite = customer.faceSprites[2];
            customer.gameObject.GetComponent<SpriteRenderer>().sprite = customer.custSprites[3];

            // Indicator alpha tweens between 0 and 0.5 in 0.07 s steps with a ping-pong loop count
            // of 2; either completion path hides the indicator and clears wrong.
            LeanTween.value(gameObject, val => wrongIndicator.color = val, new Color(wrongIndicator.color.r,wrongIndicator.color.g,wrongIndicator.color.b,0), new Color(wrongIndicator.color.r,wrongIndicator.color.g,wrongIndicator.color.b,0.5f),0.07f).setLoopPingPong(2).setOnComplete(
            ()=>
            {
                // Face and sprite are restored only while customers remain in the current list and
                // the bubble still shows the customer that was flashed.
                if(GameController.Instance.currentCustomerList.Count > 0 && customer == cust)
                {
                    wrongIndicator.gameObject.SetActive(false);
                    wrong = false;
                    // Update then applies any band entered during the flash, since no band flag
                    // can be set while wrong is true.
                    faceIcon.sprite = customer.faceSprites[spriteIndex];
                    customer.gameObject.GetComponent<SpriteRenderer>().sprite = customer.custSprites[spriteIndex];
                }
                else
                {
                    wrongIndicator.gameObject.SetActive(false);
                    wrong = false;
                }
            });
        }
    }

    /// <summary>
    /// Satisfaction is scaled against 6, so a satisfaction of 3 fills half the gauge. With no
    /// customer, the gauge is refilled and hidden.
    /// </summary>
    public void UpdateSatisfactionGauge()
    {
        if(customer!=null)
        {
            if(!satisfactionGauge.gameObject.activeInHierarchy)
            {
                satisfactionGauge.gameObject.SetActive(true);
            }
            float satisfactionFraction = customer.GetSatisfaction()/6.0f;
            satisfactionGauge.fillAmount = satisfactionFraction;
        }
        else
        {
            satisfactionGauge.fillAmount = 1.0f;
            satisfactionGauge.gameObject.SetActive(false);
        }
    }
}
