/*
 * Shows one booster's saved count on a selection screen and lets the player equip it. Start hides
 * the entry until UnlockStageId is reached. On first sight it creates or tops up the saved
 * BoosterModel with BoosterFreeAmount. UpdateCount sets up the buttons from the current count.
 * With stock left, BoosterButton adds Data to BoosterEquip's shared list and CheckButton removes
 * it again. With none left, BoosterButton opens the booster shop with its slots set to
 * BoosterItem; closing the shop clears the slots and detaches the cancel handler.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class BoosterDetailUI : MonoBehaviour
{
    public int UnlockStageId = 0;
    public BoosterData Data;
    string boosterName;
    public Text CountText;

    public int BoosterFreeAmount = 2;

    public Button BoosterButton, CheckButton;
    public GameObject PlusButton; //Free Booster
    public Item BoosterItem; // Shop
    public GameObject BoosterShop;


    // Start is called before the first frame update
    void Start()
    {
        if (DataManager.activeUser.latestUnlockStageID < UnlockStageId)
        {
            gameObject.SetActive(false);
            return;
        }

        gameObject.SetActive(true);

        boosterName = Data.boosterName;

        // Exist and Unlocked are checked apart, so a model already in boosterList, for example
        // from a purchase, still gets the free grant once.
        bool Exist = DataManager.activeUser.boosterList.Any(x => x.boosterName == boosterName);
        bool Unlocked = DataManager.activeUser.boosterUnlocked.Any(x => x.boosterName == boosterName);

        if (!Exist)
        {
            BoosterModel newBooster = new BoosterModel();
            newBooster.boosterName = boosterName;
            newBooster.boosterType = Data.boosterType;
            newBooster.effect = Data.effect;
            newBooster.description = Data.description;
            newBooster.amount = BoosterFreeAmount; //Free Booster
            DataManager.activeUser.boosterList.Add(newBooster);
            // The same instance goes into both lists, so later changes to amount show through
            // either list.
            DataManager.activeUser.boosterUnlocked.Add(newBooster); //Add to Unlocked Booster Database
        }
        else if (!Unlocked)
        {
            // For example, a saved amount of 3 that was never unlocked becomes 5 with
            // BoosterFreeAmount 2, and is then recorded as unlocked.
            DataManager.activeUser.boosterList.Select(x => x).Where(x => x.boosterName == boosterName).FirstOrDefault().amount += BoosterFreeAmount; //Free Booster
            DataManager.activeUser.boosterUnlocked.Add(DataManager.activeUser.boosterList.Select(x => x).Where(x => x.boosterName == boosterName).FirstOrDefault()); //Add to Unlocked Booster Database
        }

        BoosterModel booster = DataManager.activeUser.boosterList.Select(x => x).Where(x => x.boosterName == boosterName).FirstOrDefault();
        CountText.text = booster.amount.ToString();

        //Check if booster amount is 0, display plus button
        if (booster.amount > 0)
        {
            //Remove Plus Button
            PlusButton.gameObject.SetActive(false);
        }
        else
        {
            PlusButton.gameObject.SetActive(true);
        }

        UpdateCount();
    }

    void OnEnable()
    {
        // On the first enable this runs before Start, so boosterName is still unset and only later
        // re-enables refresh the count.
        bool Exist = DataManager.activeUser.boosterList.Any(x => x.boosterName == boosterName);

        if (Exist)
        {
            BoosterModel booster = DataManager.activeUser.boosterList.Select(x => x).Where(x => x.boosterName == boosterName).FirstOrDefault();
            CountText.text = booster.amount.ToString();
        }
    }

    void ShowBoosterShop()
    {
        BoosterShop = ShopManager.Instance.BoosterShop;
        // The true argument includes inactive slots, so hidden shop entries also get BoosterItem.
        ItemShopSlot[] slots = BoosterShop.GetComponentsInChildren<ItemShopSlot>(true);
        foreach (ItemShopSlot slot in slots)
        {
            slot.item = BoosterItem;
        }

        //Open Shop
        ShopManager.Instance.ShowBoosterShop();

        GameObject shopDialogPanel = BoosterShop.transform.Find("Shop Dialog Panel").gameObject;


        Button cancelButton = shopDialogPanel.transform.Find("Cancel Button").GetComponent<Button>();

        // Added on every open and removed in CloseBoosterShop, so the cancel handler does not pile
        // up across visits.
        cancelButton.onClick.AddListener(CloseBoosterShop);
    }

    void CloseBoosterShop()
    {
        BoosterShop = ShopManager.Instance.BoosterShop;
        ItemShopSlot[] slots = BoosterShop.GetComponentsInChildren<ItemShopSlot>();
        foreach (ItemShopSlot slot in slots)
        {
            slot.item = null;
        }

        //Close Shop
        ShopManager.Instance.CloseBoosterShop();

        GameObject shopDialogPanel = BoosterShop.transform.Find("Shop Dialog Panel").gameObject;


        Button cancelButton = shopDialogPanel.transform.Find("Cancel Button").GetComponent<Button>();

        cancelButton.onClick.RemoveListener(CloseBoosterShop);
    }

    void UseBooster()
    {
        BoosterEquip.Instance.BoosterList.Add(Data);
        // Turning off raycasts on the image stops further clicks from reaching the button, so Data
        // is only added once until CancelUseBooster turns them back on.
        BoosterButton.GetComponent<Image>().raycastTarget = false;
        CheckButton.gameObject.SetActive(true);
    }

    void CancelUseBooster()
    {
        BoosterEquip.Instance.BoosterList.Remove(Data);
        BoosterButton.GetComponent<Image>().raycastTarget = true;
        CheckButton.gameObject.SetActive(false);
    }

    public void UpdateCount()
    {
        BoosterModel booster = DataManager.activeUser.boosterList.Select(x => x).Where(x => x.boosterName == boosterName).FirstOrDefault();
        CountText.text = booster.amount.ToString();

        if (booster.amount > 0)
        {
            // Clearing the listeners first means repeated calls do not add handlers twice.
            BoosterButton.onClick.RemoveAllListeners();
            CheckButton.onClick.RemoveAllListeners();

            BoosterButton.onClick.AddListener(UseBooster);
            CheckButton.onClick.AddListener(CancelUseBooster);

            //Hide Plus Button
            PlusButton.SetActive(false);
        }
        else
        {
            // Only BoosterButton is rewired here; the CheckButton handlers and the plus button
            // stay as they were.
            BoosterButton.onClick.RemoveAllListeners();
            BoosterButton.onClick.AddListener(ShowBoosterShop);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
