/*
 * Sets up the shelf's child Booster slots from the boosters chosen in BoosterEquip, in list order,
 * and hides the slots and counters that are left over.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class BoosterShelf : MonoBehaviour
{
    public List<Text> BoosterCounter = new List<Text>();
    GameObject BoosterDuration;
    Booster[] boosterUsed;

    // Start is called before the first frame update
    void Awake()
    {
        List<Text> boosterTexts = GameObject.FindGameObjectWithTag("BoosterCounter").GetComponentsInChildren<Text>().ToList();
        // Sorting by the parent's name fixes the order, so Start pairs BoosterCounter[i] with the
        // i-th child Booster.
        boosterTexts = boosterTexts.OrderBy(x => x.transform.parent.name).ToList();
        BoosterCounter = boosterTexts;

    }
    void Start()
    {
        boosterUsed = GetComponentsInChildren<Booster>();

        int UsedCount = BoosterEquip.Instance.BoosterList.Count;

        int deactiveBoosterIndex = 0;

        //Update Status
        for (int i = 0; i < UsedCount; i++)
        {
            BoosterData data = BoosterEquip.Instance.BoosterList[i];
            // The count comes from the saved model that matches the chosen data's name.
            boosterUsed[i].amount = DataManager.activeUser.boosterList.Select(x => x).Where(x => x.boosterName == data.boosterName).FirstOrDefault().amount;
            boosterUsed[i].boosterName = data.boosterName;
            boosterUsed[i].type = data.boosterType;
            switch (boosterUsed[i].type)
            {
                case Booster.BoosterType.OneTime:
                    // Only this shelf copy is clamped: a saved count of 5 shows 3 for OneTime and
                    // 1 for Durational, while the saved value stays 5.
                    boosterUsed[i].amount = Mathf.Clamp(boosterUsed[i].amount, 0, 3);
                    break;
                case Booster.BoosterType.Durational:
                    boosterUsed[i].amount = Mathf.Clamp(boosterUsed[i].amount, 0, 1);
                    break;
            }
            boosterUsed[i].effect = data.effect;
            //Not Active on Start
            boosterUsed[i].active = false;
            //Set Sprite To Match Selected Booster
            boosterUsed[i].GetComponent<SpriteRenderer>().sprite = data.boosterSprite;
            boosterUsed[i].boosterUICount = BoosterCounter[i];
            boosterUsed[i].UpdateCount();

            deactiveBoosterIndex++;
        }

        // If the selected booster is less than 3, disable other booster object spot
        if (boosterUsed.Length > UsedCount)
        {
            // After the loop deactiveBoosterIndex equals UsedCount; for example, with 3 slots and
            // 1 chosen, slots 1 and 2 and their counters are hidden.
            for (int i = deactiveBoosterIndex; i < boosterUsed.Length; i++)
            {
                boosterUsed[i].gameObject.SetActive(false);
                BoosterCounter[i].transform.parent.gameObject.SetActive(false);
            }
        }

        // With nothing equipped the duration indicator is hidden from the start.
        if (UsedCount == 0)
        {
            BoosterDuration = GameObject.Find("Booster Duration");
            BoosterDuration.SetActive(false);
        }
    }
    // Update is called once per frame
    void Update()
    {

    }
}
