/*
 * Runs a gem shop and a booster shop as sliding panels and handles the purchase flow between them,
 * with one instance kept in the static Instance. A purchase starts in SelectItemToBuy, which
 * stores the slot's item, price and amount in fields. Confirmation then compares the price with
 * the matching wallet and either reports a shortfall, opens the gem shop, or asks for confirmation
 * with BuyGemWithCoin or BuyBooster as the callback. Which callback is used depends on whether the
 * gem shop is showing, tracked in showShop. Purchases change DataManager.activeUser and refresh
 * the status UI.
 */
using System.Linq;
using Lean.Localization;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ShopManager : MonoBehaviour
{

    [SerializeField] private Item itemInCart;
    [SerializeField] private GameObject itemPrefab;
    private int buyAmount;
    /// <summary>
    /// Set by the first Awake; a later copy destroys its own GameObject.
    /// </summary>
    public static ShopManager Instance = null;

    [Header("Gem Shop")]
    public GameObject Shop;
    public Button CloseButton;
    
    
    [Header("Booster Shop")]
    public GameObject BoosterShop;

    private int price;
    private bool showShop = false;
    private ItemShopSlot currentShopSlot;

    private void Awake()
    {
        //Check if instance already exist,
        if (Instance == null)
        {
            //if not, set instance to this
            Instance = this;
        }
        //if instance already exist and it's not this then destroy it. (no duplicate)
        else if (Instance != this)
        {
            Destroy(gameObject);
        }

        // The close button and the WindowElement close actions of both shops lead to the same hide
        // routines, so every way of closing runs the slide-out tween.
        UnityAction closeShopAction = new UnityAction(() => { HideShop(); });
        CloseButton.onClick.AddListener(closeShopAction);

        BoosterShop.GetComponent<WindowElement>().CloseAction = new UnityAction(() =>
        {
            CloseBoosterShop();
        });
        Shop.transform.parent.GetComponent<WindowElement>().CloseAction = new UnityAction(() =>
        {
           HideShop();
        });
    }

    // Start is called before the first frame update
    void Start()
    {
    }

    public void ShowShop()
    {
        TheSoundManager.Instance.PlaySfx("Menu3A");
        Shop.transform.parent.gameObject.SetActive(true);
        // Tweens from the panel's current position to the origin over 0.5 seconds, so a panel
        // caught mid-hide slides back from wherever it is.
        var shopPosition = Shop.GetComponent<RectTransform>().localPosition;
        LeanTween.value(gameObject, val => { Shop.GetComponent<RectTransform>().localPosition = val; }, shopPosition,
            new Vector3(0, 0, 0), .5f).setEaseInOutBack();

        showShop = true;
    }

    public void HideShop()
    {
        TheSoundManager.Instance.PlaySfx("Menu3B");
        var shopPosition = Shop.GetComponent<RectTransform>().localPosition;
        // Slides up to y 1503, and only when the tween completes deactivates the parent and
        // removes its window from WindowManager. showShop and currentShopSlot are cleared at once,
        // not at the end of the tween.
        LeanTween.value(gameObject, val => { Shop.GetComponent<RectTransform>().localPosition = val; }, shopPosition,
                new Vector3(0, 1503, 0), .5f).setEaseInOutBack().setOnComplete(() =>
                    {
                        Shop.transform.parent.gameObject.SetActive(false);
                        WindowManager.Instance.RemoveWindow(Shop.transform.parent.GetComponent<WindowElement>());
                    });

        currentShopSlot = null;
        showShop = false;
    }

    public void ShowBoosterShop()
    {
        TheSoundManager.Instance.PlaySfx("Menu3A");
        BoosterShop.SetActive(true);
        StatusManager.Instance.statusUI.ShowStatus();

        var dialogPanel = BoosterShop.transform.Find("Shop Dialog Panel").gameObject;
        var shopPosition = dialogPanel.GetComponent<RectTransform>().localPosition;
        // setUseEstimatedTime makes this tween run on real time, independent of Time.timeScale.
        LeanTween.value(gameObject, val => { dialogPanel.GetComponent<RectTransform>().localPosition = val; }, shopPosition,
            new Vector3(0, 0, 0), .5f).setEaseInOutBack().setUseEstimatedTime(true);
    }

    public void CloseBoosterShop()
    {
        TheSoundManager.Instance.PlaySfx("Menu3B");
        var dialogPanel = BoosterShop.transform.Find("Shop Dialog Panel").gameObject;
        var shopPosition = dialogPanel.GetComponent<RectTransform>().localPosition;
        LeanTween.value(gameObject, val => { dialogPanel.GetComponent<RectTransform>().localPosition = val; }, shopPosition,
                new Vector3(0, 1520, 0), .5f).setEaseInOutBack().setUseEstimatedTime(true).setOnComplete(() =>
                {
                    BoosterShop.SetActive(false);
                    WindowManager.Instance.RemoveWindow(BoosterShop.GetComponent<WindowElement>());
                });

        // The status bar hides at once, while the panel is still sliding up to y 1520.
        StatusManager.Instance.statusUI.HideStatus();
    }

    private void OnLevelWasLoaded(int level)
    {
        
        // Only scene index 1, and only after gameplay has been entered, hooks that scene's Shop
        // Button to ShowShop; each such load adds one listener to the button found.
        switch (level)
        {
            case 1:
                if (!GameManager.Instance.hasEnterGameplay)
                {
                    break;
                }
                GameObject.Find("Shop Button").GetComponent<Button>().onClick.AddListener(() =>
                {
                    ShowShop();
                });
                break;
            case 2:
                break;
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SelectItemToBuy(ItemShopSlot itemShopSlot)
    {
        // These fields carry the purchase across the modal dialog. The confirmed callback reads
        // price, buyAmount, itemInCart and currentShopSlot later, so a new selection made before
        // confirming replaces them.
        itemInCart = itemShopSlot.item;
        currentShopSlot = itemShopSlot;
        price = itemShopSlot.Price;
        buyAmount = itemShopSlot.Amount;
        Confirmation(itemShopSlot.Premium);
    }

    private void Confirmation(bool premiumItem)
    {
        // Premium items are paid from premiumMoney, all others from money.
        var activeWallet = 0;
        if (premiumItem)
        {
            activeWallet = DataManager.activeUser.premiumMoney;
        }
        else
        {
            activeWallet = DataManager.activeUser.money;
        }

        Debug.Log(activeWallet);

        // A wallet equal to the price passes: with a price of 50, a wallet of 50 goes on to
        // confirmation while 49 does not.
        if (activeWallet < price)
        {

            if (showShop)
            {
                if (premiumItem)
                {
                    ModalPanel.Instance.MessageBox(null,
                        LeanLocalization.GetTranslationText("Not Enough Gem"),
                        LeanLocalization.GetTranslationText("You don't have enough gem"),
                        null,
                        null,
                        null,
                        null,
                        false,
                        "Ok");
                }
                else
                {
                    ModalPanel.Instance.MessageBox(null,
                        LeanLocalization.GetTranslationText("Not Enough Coin"),
                        LeanLocalization.GetTranslationText("You don't have enough coin to pay"),
                        null,
                        null,
                        null,
                        null,
                        false,
                        "Ok");
                }
            }
            else
            {
                // With the gem shop closed, a shortfall opens the gem shop instead of showing a
                // message.
                ShowShop();
            }


        }
        else
        {
            // The callback follows showShop, not the premium flag: inside the gem shop a purchase
            // is handled as gems bought with coins, anywhere else as a booster bought with gems.
            if (showShop)
            {
                ModalPanel.Instance.MessageBox(null,
                    LeanLocalization.GetTranslationText("Confirmation"),
                    LeanLocalization.GetTranslationText("Are you sure you want to buy?"),
                    new UnityAction(BuyGemWithCoin),
                    null,
                    null,
                    null,
                    false,
                    "YesNo");
            }
            else
            {
                ModalPanel.Instance.MessageBox(null,
                    LeanLocalization.GetTranslationText("Confirmation"),
                    LeanLocalization.GetTranslationText("Are you sure you want to buy?"),
                    new UnityAction(BuyBooster),
                    null,
                    null,
                    null,
                    false,
                    "YesNo");
            }
        }
    }

    private void BuyGemWithCoin()
    {
        // Example: buyAmount 10 and price 200 add 10 gems and take 200 coins. The slot's price is
        // refreshed after buyGemWithCoinCount is incremented.
        DataManager.activeUser.premiumMoney += buyAmount;
        DataManager.activeUser.money -= price;
        DataManager.activeUser.buyGemWithCoinCount++;
        currentShopSlot.RefreshGemCoinPrice();
        StatusManager.Instance.statusUI.UpdateStatusGem();
        StatusManager.Instance.statusUI.UpdateStatusR();


    }

    private void BuyBooster()
    {
        // With a booster, price and buyAmount come from the booster slot selected in
        // SelectItemToBuy.
        DataManager.activeUser.premiumMoney -= price;
        var itemName = itemInCart.itemName;
        // Adds the bought amount to the booster whose boosterName matches the cart item's
        // itemName; boosterList must hold an entry with that name.
        DataManager.activeUser.boosterList.Select(x => x).Where(x => x.boosterName == itemName).FirstOrDefault().amount += buyAmount;
        // Refreshes every BoosterDetailUI in the scene so each shown count matches the new amount.
        var boosterDetails = FindObjectsOfType<BoosterDetailUI>();

        foreach (var detail in boosterDetails)
        {
            detail.UpdateCount();
        }
        StatusManager.Instance.statusUI.UpdateStatusGem();

        // The booster shop closes after each purchase, which also hides the status bar.
        CloseBoosterShop();
    }
}
