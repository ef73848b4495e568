/*
 * Shows one shop item's icon and works out its price 0.1 seconds after Start and after each
 * enable, using two identical LeanTween callbacks. Premium slots charge premiumPrice times
 * PriceMultiplier minus Discount. A non-premium item named "Gem" gets a coin price that depends on
 * the user's buyGemWithCoinCount. Any other non-premium item keeps the Price set on the component.
 * RefreshGemCoinPrice works out only the Gem coin price, and does it at once.
 */
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;

public class ItemShopSlot : MonoBehaviour
{
    public Item item;
    public Image ItemIcon;
    public int Amount;
    public int Discount;
    public int Price;
    public int PriceMultiplier = 1;
    public bool Premium = true;
    public Text PriceText;
    // Start is called before the first frame update
    void Start()
    {

        LeanTween.delayedCall(0.1f, () =>
        {
            ItemIcon.sprite = item.itemSprite;
            if (Premium)
            {
                // For example, a premiumPrice of 50 with a multiplier of 2 and a Discount of 10
                // gives 90.
                Price = item.premiumPrice * PriceMultiplier;
                Price -= Discount;
            }
            else if (item.itemName == "Gem")
            {
                //If coin can be bought more than once
                int counter = DataManager.activeUser.buyGemWithCoinCount;

                if (counter > 0)
                {
                    // After earlier purchases, the price grows with the purchase count and ignores
                    // the multiplier and discount: a price of 1000 with a count of 3 gives 30000.
                    Price = item.price * counter * 10;
                }
                else
                {
                    Price = item.price * PriceMultiplier;
                    Price -= Discount;
                }

            }
            else
            {
            }

            if (PriceText != null)
            {
                if (item.itemName == "Gem")
                {
                    // Integer division shows the price in whole thousands, rounded down: 30000
                    // shows "30k" and 1500 shows "1k".
                    PriceText.text = (Price / 1000).ToString() + "k";
                }
                else
                {
                    PriceText.text = Price.ToString();
                }
            }
        });


    }
    private void OnEnable()
    {
        // On the first activation, OnEnable and Start both schedule this callback, so the price is
        // worked out twice.
        LeanTween.delayedCall(0.1f, () =>
        {
            ItemIcon.sprite = item.itemSprite;
            if (Premium)
            {
                Price = item.premiumPrice * PriceMultiplier;
                Price -= Discount;
            }
            else if (item.itemName == "Gem")
            {
                //If coin can be bought more than once
                int counter = DataManager.activeUser.buyGemWithCoinCount;

                if(counter > 0)
                {
                    Price = item.price * counter * 10;
                }
                else
                {
                    Price = item.price * PriceMultiplier;
                    Price -= Discount;
                }

            }
            else
            {
            }

            if (PriceText != null)
            {
                if (item.itemName == "Gem")
                {
                    PriceText.text = (Price / 1000).ToString() + "k";
                }
                else
                {
                    PriceText.text = Price.ToString();
                }
            }
        });
    }
    public void RefreshGemCoinPrice()
    {
        // Unlike the enable and Start callbacks, this does not check Premium, so a slot whose item
        // is named Gem always gets the coin price here.
        if (item.itemName == "Gem")
        {
            //If coin can be bought more than once
            int counter = DataManager.activeUser.buyGemWithCoinCount;

            if (counter > 0)
            {
                Price = item.price * counter * 10;
            }
            else
            {
                Price = item.price * PriceMultiplier;
                Price -= Discount;
            }

        }

        if (item.itemName == "Gem")
        {
            PriceText.text = (Price / 1000).ToString() + "k";
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
