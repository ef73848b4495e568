/*
 * Serializable player save record holding balances, energy, unlocked content, settings and
 * timestamps. SetNewAttributes sets up a new player and SetNewSuperUser a fully unlocked profile.
 * SetNewAttributesForNewVersion upgrades an existing record whose stored ver is below the version
 * passed in.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class User
{
    public string uniqueID;
    public int money;
    public int premiumMoney;
    public int energy;
    /// <summary>
    /// Save-format version that SetNewAttributesForNewVersion compares against; both initializers
    /// write 2.3.
    /// </summary>
    public float ver;

    public List<BoosterModel> boosterList;
    public List<BoosterModel> boosterUnlocked;
    public List<StageModel> stageList;
    public List<ItemModel> items;
    public List<Cart> carts;
    public Cart cartUsed;
    public bool premiumMember;
    public DateTime lastPlayed;

    public DateTime lastTimeUseEnergy;
    public DateTime lastShareFBToGetLife;

    //lastest unlocked stage
    public int latestUnlockStageID;
    public int latestPlayerPosStageID;
    public int finalStageID;

    public float soundVolume;
    public bool playBGM;
    public bool playSfx;

    public int lastBonusTaken;
    public DateTime lastBonusTakenDate;

    public List<string> TutorialList;
    public List<string> OpenStageList;

    public int buyGemWithCoinCount;
    public int PlayCountForAds;
    public int PlayCountForOffer;

    /// <summary>
    /// Starting state for a new player: 100 coins, 3 gems, 7 energy and no stages or tutorials.
    /// Every list is created empty, so callers can add to it straight away.
    /// </summary>
    public void SetNewAttributes(string id)
    {
        //id
        uniqueID = id;
        //coins and gems amount
        money = 100;
        premiumMoney = 3;

        //energy amount
        energy = 7;

        premiumMember = false;
        ver = 2.3f;
        finalStageID = 59;
        TutorialList = new List<string>();
        OpenStageList = new List<string>();
        carts = new List<Cart> { };
        items = new List<ItemModel> { };
        boosterList = new List<BoosterModel> { };
        boosterUnlocked = new List<BoosterModel> { };
        stageList = new List<StageModel> { };
        lastPlayed = new DateTime();
        lastPlayed = DateTime.Now;
        lastTimeUseEnergy = new DateTime();
        lastShareFBToGetLife = new DateTime();
        // Set one hour in the past, unlike lastTimeUseEnergy, which stays at the default DateTime
        // value.
        lastShareFBToGetLife = DateTime.Now.AddHours(-1);

        latestUnlockStageID = 0;
        latestPlayerPosStageID = 0;

        soundVolume = 1f;
        playBGM = true;
        playSfx = true;
        lastBonusTaken = 0;

        buyGemWithCoinCount = 0;
        PlayCountForAds = 0;
        PlayCountForOffer = 0;
    }
    /// <summary>
    /// Builds a profile with large balances, the three tutorials marked as done, and every stage
    /// listed as open with zero stars and score.
    /// </summary>
    public void SetNewSuperUser(string id)
    {
        uniqueID = id;
        //coins and gems amount
        money = 100000;
        premiumMoney = 100;

        //energy amount
        energy = 99;

        premiumMember = false;
        ver = 2.3f;
        finalStageID = 59;

        TutorialList = new List<string>();
        TutorialList.Add("Home Tutorial");
        TutorialList.Add("Gameplay Tutorial");
        TutorialList.Add("Ice Tutorial");

        OpenStageList = new List<string>();
        stageList = new List<StageModel> { };
        // The loop runs 59 times, giving names Stage0 to Stage58 and IDs 0 to 58, while
        // latestUnlockStageID and finalStageID below are set to 59.
        for (int i = 0; i < 59; i++)
        {
            OpenStageList.Add("Stage" + i);
            StageModel stageModel = new StageModel();
            stageModel.stageID = i;
            stageModel.highScore = 0;
            stageModel.starAmount = 0;
            stageList.Add(stageModel);
        }

        carts = new List<Cart> { };
        items = new List<ItemModel> { };
        boosterList = new List<BoosterModel> { };
        boosterUnlocked = new List<BoosterModel> { };
        lastPlayed = new DateTime();
        lastPlayed = DateTime.Now;
        lastTimeUseEnergy = new DateTime();
        lastShareFBToGetLife = new DateTime();
        lastShareFBToGetLife = DateTime.Now.AddHours(-1);

        latestUnlockStageID = 59;
        latestPlayerPosStageID = 59;

        soundVolume = 1f;
        playBGM = true;
        playSfx = true;
        lastBonusTaken = 0;

        buyGemWithCoinCount = 0;
        PlayCountForAds = 0;
        PlayCountForOffer = 0;
    }
    /// <summary>
    /// Upgrades the record only when ver is below the given version; an equal or higher ver changes
    /// nothing. For example, ver 2.3 with version 2.4 sets ver to 2.4 and finalStageID to 59,
    /// raises energy of 3 to 7, and moves latestUnlockStageID 39 to 40.
    /// </summary>
    public void SetNewAttributesForNewVersion(float version)
    {
        if (this.ver < version)
        {
            this.ver = version;
            this.finalStageID = 59;
            // Energy works as a floor here: 10 stays 10, and only values under 7 are raised.
            if (this.energy < 7)
                this.energy = 7;

            if(latestUnlockStageID == 39)
            {
                latestUnlockStageID = 40;
            }
        }
    }
}
