/*
 * Drives the main menu: picking a bus and its body, buying buses, SHD bodies and telolets,
 * upgrading four bus stats, and showing coins and high scores. Ownership and levels live in
 * SaveLoad.data, coins in MemoryManager, and choices such as bus, body, telolet, stage and mode in
 * PlayerPrefs. Prices and stat values come from BalancingLibrary. Each purchase compares the price
 * with Coin. When coins are short, it opens an offer panel sized to the shortfall and points the
 * Android back button at the panel's cancel button. On success, it points the back button at
 * quitBtn again.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;
using UnityEngine.SocialPlatforms.GameCenter;
using MEC;
using VeltaRo;

public class UIMenuManager : MonoBehaviour {

    /// <summary>
    /// Set in Awake; the purchase methods reach SetIAPOffer through it.
    /// </summary>
    public static UIMenuManager Instance;

    #region Public Variables
    public MeshFilter bushMesh;
    public MeshRenderer busRenderer;
    /// <summary>
    /// Indexed by the saved BusBody. Body 0 is the default, while body 1 gets the SHD lock, the DEF
    /// label and one extra point on the fuel tank figure.
    /// </summary>
    public Mesh[] meshVariation;
    /// <summary>
    /// One material per bus; its length bounds currentBus for the arrows and the clamping.
    /// </summary>
    public Material[] busMaterial;
    /// <summary>
    /// teloletLock has one lock overlay per telolet, in the order of SaveLoad.data.klaksonUnlocked.
    /// iapGO holds the four offer tiers that SetIAPOffer chooses among.
    /// </summary>
    public GameObject[] teloletLock, iapGO;

    public Text coinLabel;
    public Text strLabel, spdLabel, brkLabel, hndLabel;
    public Text strUpdateLabel, spdUpdateLabel, brkUpdateLabel, hndUpdateLabel, upgradeDescription, teloletID;
    public Text shdLabel;

    public GameObject shdButton, shdLockedGO, shdBuyConfirmation, newBus, iapOffer, doubleCoinText, adsRemovedText, teloletConfirm, strMax, spdMax, brkMax, hndMax, strPrice, spdPrice, brkPrice, hndPrice, lockedGO, buyConfirmation, upgradeConfirmation;
    public Image strImage, spdImage, hndImage, brkImage, teloletCheckmark;
    public Button nextBtn, prevBtn, quitBtn, cancelOfferBtn, lastBackBtn;
    #endregion

    #region Private Variables
    /// <summary>
    /// currentMesh mirrors the body being shown. activeTelolet is the telolet last opened with
    /// ShowTeloletConfirm, and the listen and buy buttons use it.
    /// </summary>
    public int currentMesh, currentBus, activeTelolet;

    public CanvasGroup adsCanvas, doubleCanvas;

    public Text upgradePrice;
    public Text beforeValue;
    public Text afterValue;

    public Text highscore;
    public Text highscoreTimer;
    public Text highscoreTwo;

    public Text deficiencyLabel;

    /// <summary>
    /// Stat names for the upgrade dialog, indexed by the 0..3 stat code of CheckUpgrade: 0 is str,
    /// 1 is spd, 2 is hnd and 3 is brk.
    /// </summary>
    string[] busStatsString = new string[]
    {
        "[Fuel Tank]", "[Top Speed]", "[Handling]", "[Brake]"
    };

    /// <summary>
    /// Same order, used when the language is not ENGLISH.
    /// </summary>
    string[] busStatStringInd = new string[]
    {
        "[Tangki]", "[Kecepatan]", "[Kendali]", "[Rem]"
    };
    #endregion
    

    public void Dev()
    {
        Debug.Log("nothing");
    }

    #region Unity Functions

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        currentBus = PlayerPrefs.GetInt("Bus");
        // NextBus and PrevBus save locked buses too, so a saved bus that is not unlocked falls
        // back to bus 0 for this session.
        if (!MemoryManager.Instance.IsUnlocked(currentBus))
        {
            currentBus = 0;
        }

        // If this bus lacks the SHD body, the saved body is reset to 0 so the menu does not open
        // on a locked body.
        if (!SaveLoad.data.shdUnlocked[currentBus])
            PlayerPrefs.SetInt("BusBody", 0);

        // These run after currentBus is settled, because the arrows, bus, stats and prices all
        // read it.
        UpdateDoubleCoinIAP();
        UpdateAdsIAP();
        UpdateArrow();
        UpdateBus();
        UpdateCoin();
        UpdateTeloletLock();

        highscore.text = PlayerPrefs.GetInt("Highscore", 0).ToString();
        highscoreTimer.text = PlayerPrefs.GetInt("HighscoreRush", 0).ToString();
        highscoreTwo.text = PlayerPrefs.GetInt("HighscoreTwo", 0).ToString();

        // The newBus marker stays until the player steps to the last bus, where UpdateArrow hides
        // it and stores this key.
        if (!PlayerPrefs.HasKey("BusV1.1.1"))
        {
            newBus.SetActive(true);
        }
    }
    #endregion

    #region Buses
    /// <summary>
    /// Changes the current bus.
    /// </summary>
    void UpdateBus()
    {
        ShowBus();
        shdButton.SetActive(false);
        shdLockedGO.SetActive(false);
        // A locked bus always shows the default body and the locked panel. Its body button stays
        // hidden, as set in the step above.
        if (!MemoryManager.Instance.IsUnlocked(currentBus))
        {
            bushMesh.mesh = meshVariation[0];
            currentMesh = 0;
            lockedGO.SetActive(true);
        }
        else
        {
            int busBodyNow = PlayerPrefs.GetInt("BusBody");
            // BusBody indexes meshVariation directly, so it must stay below its length; ToggleBody
            // keeps it there with a modulo.
            bushMesh.mesh = meshVariation[busBodyNow];
            currentMesh = busBodyNow;

            if(busBodyNow==1 && !SaveLoad.data.shdUnlocked[currentBus])
            {
                shdLockedGO.SetActive(true);
            }

            // Same label rule as ToggleBody: DEF while body 1 shows, otherwise SHD.
            shdLabel.text = currentMesh==1? "DEF" : "SHD";
            shdButton.SetActive(true);

            lockedGO.SetActive(false);
        }

        UpdateBusStat();
        UpdateUpgradePrice();
    }

    /// <summary>
    /// Previouses the bus.
    /// </summary>
    public void PrevBus()
    {
        // Clamping means a press at either end leaves the bus as it is. The choice is saved even
        // for a locked bus.
        currentBus = Mathf.Clamp(currentBus - 1, 0, busMaterial.Length - 1);
        UpdateArrow();
        UpdateBus();
        PlayerPrefs.SetInt("Bus",currentBus);
    }

    /// <summary>
    /// Nexts the bus.
    /// </summary>
    public void NextBus()
    {
        currentBus = Mathf.Clamp(currentBus + 1, 0, busMaterial.Length - 1);
        UpdateArrow();
        UpdateBus();
        PlayerPrefs.SetInt("Bus", currentBus);
    }

    /// <summary>
    /// Updates the arrow.
    /// </summary>
    void UpdateArrow()
    {
        // The arrows stop at the ends of busMaterial instead of wrapping.
        if (currentBus == 0)
        {
            prevBtn.interactable = false;
        }
        else
        {
            prevBtn.interactable = true;
        }

        if (currentBus == busMaterial.Length - 1)
        {
            nextBtn.interactable = false;
            // Reaching the last bus counts as having seen the new ones, so the marker is hidden
            // and the key is stored for later Starts.
            if (!PlayerPrefs.HasKey("BusV1.1.1"))
            {
                newBus.SetActive(false);
                PlayerPrefs.SetInt("BusV1.1.1",1);
            }
        }
        else
        {
            nextBtn.interactable = true;
        }
    }

    /// <summary>
    /// Shows the bus.
    /// </summary>
    void ShowBus()
    {
        busRenderer.material = busMaterial[currentBus];
    }
    #endregion

    #region Coins

    /// <summary>
    /// Uses the coin.
    /// </summary>
    /// <param name="value">Value.</param>
    public void UseCoin(int value)
    {
        // Spends without checking the balance; every caller here compares against Coin first.
        AudioController.Play("UseCoin");
        MemoryManager.Instance.UseMoney(value);
        UpdateCoin();
    }

    /// <summary>
    /// Gets the coin.
    /// </summary>
    /// <param name="value">Value.</param>
    public void GetCoin(int value)
    {
        AudioController.Play("GetCoin");
        MemoryManager.Instance.GetMoney(value);
        UpdateCoin();
    }

    void UpdateCoin()
    {
        coinLabel.text = MemoryManager.Instance.Coin.ToString();
    }
    #endregion

    #region Bus Stats
    /// <summary>
    /// Updates the bus stat.
    /// </summary>
    void UpdateBusStat()
    {
        BusUpgrade stats = SaveLoad.data.busStats[currentBus];
        // The fuel tank figure is strValue at the bus's str level, plus 1 on body 1. With
        // strValue[2] = 40, level 2 shows 40 on body 0 and 41 on body 1.
        float upgradeVal = (currentMesh == 1) ? BalancingLibrary.Instance.strValue[stats.str] + 1 : BalancingLibrary.Instance.strValue[stats.str];
        strLabel.text = upgradeVal.ToString();

        spdLabel.text = BalancingLibrary.Instance.spdValue[stats.spd].ToString();
        hndLabel.text = BalancingLibrary.Instance.handlValue[stats.hnd].ToString();
        brkLabel.text = BalancingLibrary.Instance.brkValue[stats.brk].ToString();
    }

    /// <summary>
    /// Updates the stat of STR in upgradePrice.
    /// </summary>
    void UpdateStrUpgradePrice()
    {
        BusUpgrade stats = SaveLoad.data.busStats[currentBus];
        // A level equal to the cost table's length means the stat is maxed, which hides the price
        // and shows strMax. The bar fills to level over table length, so level 3 of 6 fills half.
        if (stats.str < BalancingLibrary.Instance.strUpgradeCost.Length)
        {
            strMax.SetActive(false);
            strPrice.SetActive(true);
            strUpdateLabel.text = BalancingLibrary.Instance.strUpgradeCost[stats.str].ToString();
        }
        else
        {
            strMax.SetActive(true);
            strPrice.SetActive(false);
        }
        strImage.fillAmount = stats.str / (float)BalancingLibrary.Instance.strUpgradeCost.Length;
    }

    /// <summary>
    /// Updates the stat of SPD in upgradePrice.
    /// </summary>
    void UpdateSpdUpgradePrice()
    {
        BusUpgrade stats = SaveLoad.data.busStats[currentBus];
        // Speed, handling and brake share elseUpgradeCost, so they have the same level count and
        // prices; only str has its own table.
        if (stats.spd < BalancingLibrary.Instance.elseUpgradeCost.Length)
        {
            spdMax.SetActive(false);
            spdPrice.SetActive(true);
            spdUpdateLabel.text = BalancingLibrary.Instance.elseUpgradeCost[stats.spd].ToString();
        }
        else
        {
            spdMax.SetActive(true);
            spdPrice.SetActive(false);
        }
        spdImage.fillAmount = stats.spd / (float)BalancingLibrary.Instance.elseUpgradeCost.Length;
    }

    /// <summary>
    /// Updates the stat of HND in upgradePrice.
    /// </summary>
    void UpdateHndUpgradePrice()
    {
        BusUpgrade stats = SaveLoad.data.busStats[currentBus];
        if (stats.hnd < BalancingLibrary.Instance.elseUpgradeCost.Length)
        {
            hndMax.SetActive(false);
            hndPrice.SetActive(true);
            hndUpdateLabel.text = BalancingLibrary.Instance.elseUpgradeCost[stats.hnd].ToString();
        }
        else
        {
            hndMax.SetActive(true);
            hndPrice.SetActive(false);
        }
        hndImage.fillAmount = stats.hnd / (float)BalancingLibrary.Instance.elseUpgradeCost.Length;
    }

    /// <summary>
    /// Updates the stat of BRK in upgradePrice.
    /// </summary>
    void UpdateBrkUpgradePrice()
    {
        BusUpgrade stats = SaveLoad.data.busStats[currentBus];
        if (stats.brk < BalancingLibrary.Instance.elseUpgradeCost.Length)
        {
            brkMax.SetActive(false);
            brkPrice.SetActive(true);
            brkUpdateLabel.text = BalancingLibrary.Instance.elseUpgradeCost[stats.brk].ToString();
        }
        else
        {
            brkMax.SetActive(true);
            brkPrice.SetActive(false);
        }
        brkImage.fillAmount = stats.brk / (float)BalancingLibrary.Instance.elseUpgradeCost.Length;
    }

    void UpdateUpgradePrice()
    {
        UpdateStrUpgradePrice();
        UpdateSpdUpgradePrice();
        UpdateHndUpgradePrice();
        UpdateBrkUpgradePrice();
    }

    /// <summary>
    /// Upgrades the stat of STR in upgradePrice.
    /// </summary>
    public void UpdateStr()
    {
        BusUpgrade stats = SaveLoad.data.busStats[currentBus];
        // Stops at max level, which also keeps the cost lookup below in range.
        if (stats.str >= BalancingLibrary.Instance.strUpgradeCost.Length) return;

        // A positive shortfall opens the offer with that amount: a price of 1200 against 500 coins
        // asks for 700.
        int deficiency = BalancingLibrary.Instance.strUpgradeCost[stats.str] - MemoryManager.Instance.Coin;
        if (deficiency > 0)
        {
            Instance.SetIAPOffer(deficiency);
            AudioController.Play("NotEnough");
        }
        else
        {
            AudioController.Play("Upgrade");
            // The price is read at the level before the increment, so going from level 2 to 3
            // costs strUpgradeCost[2].
            int cost = SaveLoad.data.busStats[currentBus].str;
            SaveLoad.data.busStats[currentBus].str++;
            UseCoin(BalancingLibrary.Instance.strUpgradeCost[cost]);
            UpdateStrUpgradePrice();
            UpdateBusStat();
            // Success closes the confirmation and gives the back button to quitBtn again. When
            // coins are short, the confirmation stays open beneath the offer.
            AndroidBackButtonHandler.ActionButton = quitBtn;
            upgradeConfirmation.SetActive(false);
        }

    }

    /// <summary>
    /// Upgrades the stat of SPD in upgradePrice.
    /// </summary>
    public void UpdateSpd()
    {
        BusUpgrade stats = SaveLoad.data.busStats[currentBus];
        if (stats.spd >= BalancingLibrary.Instance.elseUpgradeCost.Length) return;
        // Same flow as UpdateStr, priced from elseUpgradeCost.
        int deficiency = BalancingLibrary.Instance.elseUpgradeCost[stats.spd] - MemoryManager.Instance.Coin;
        if (deficiency > 0)
        {
            Instance.SetIAPOffer(deficiency);
            AudioController.Play("NotEnough");
        }
        else
        {
            AudioController.Play("Upgrade");
            int cost = SaveLoad.data.busStats[currentBus].spd;
            SaveLoad.data.busStats[currentBus].spd++;
            UseCoin(BalancingLibrary.Instance.elseUpgradeCost[cost]);
            UpdateSpdUpgradePrice();
            UpdateBusStat();
            AndroidBackButtonHandler.ActionButton = quitBtn;
            upgradeConfirmation.SetActive(false);
        }

    }

    /// <summary>
    /// Upgrades the stat of HND in upgradePrice.
    /// </summary>
    public void UpdateHnd()
    {
        BusUpgrade stats = SaveLoad.data.busStats[currentBus];
        if (stats.hnd >= BalancingLibrary.Instance.elseUpgradeCost.Length) return;
        // Same flow as UpdateSpd, for the handling level.
        int deficiency = BalancingLibrary.Instance.elseUpgradeCost[stats.hnd] - MemoryManager.Instance.Coin;
        if (deficiency > 0)
        {
            Instance.SetIAPOffer(deficiency);
            AudioController.Play("NotEnough");
        }
        else
        {
            AudioController.Play("Upgrade");
            int cost = SaveLoad.data.busStats[currentBus].hnd;
            SaveLoad.data.busStats[currentBus].hnd++;
            UseCoin(BalancingLibrary.Instance.elseUpgradeCost[cost]);
            UpdateHndUpgradePrice();
            UpdateBusStat();
            AndroidBackButtonHandler.ActionButton = quitBtn;
            upgradeConfirmation.SetActive(false);
        }

    }

    /// <summary>
    /// Upgrades the stat of BRK in upgradePrice.
    /// </summary>
    public void UpdateBrk()
    {
        BusUpgrade stats = SaveLoad.data.busStats[currentBus];
        if (stats.brk >= BalancingLibrary.Instance.elseUpgradeCost.Length) return;
        // Same flow as UpdateSpd, for the brake level.
        int deficiency = BalancingLibrary.Instance.elseUpgradeCost[stats.brk] - MemoryManager.Instance.Coin;
        if (deficiency > 0)
        {
            Instance.SetIAPOffer(deficiency);
            AudioController.Play("NotEnough");
        }
        else
        {
            AudioController.Play("Upgrade");
            int cost = SaveLoad.data.busStats[currentBus].brk;
            SaveLoad.data.busStats[currentBus].brk++;
            UseCoin(BalancingLibrary.Instance.elseUpgradeCost[cost]);
            UpdateBrkUpgradePrice();
            UpdateBusStat();
            AndroidBackButtonHandler.ActionButton = quitBtn;
            upgradeConfirmation.SetActive(false);
        }

    }

    /// <summary>
    /// UnlockBus.
    /// </summary>
    public void BuyBus()
    {
        // Every bus costs the same 10000 coins.
        if (MemoryManager.Instance.Coin >= 10000)
        {
            AudioController.Play("BusBuy");
            SaveLoad.data.unlocked[currentBus] = true;
            lockedGO.SetActive(false);
            buyConfirmation.SetActive(false);
            UseCoin(10000);
            AndroidBackButtonHandler.ActionButton = quitBtn;
            // The locked view already showed body 0 with the SHD button hidden. So the button
            // comes back labelled SHD, and only the saved body needs resetting.
            shdButton.SetActive(true);
            shdLabel.text = "SHD";
            PlayerPrefs.SetInt("BusBody", 0);
        }
        else
        {
            int deficiency = 10000 - MemoryManager.Instance.Coin;
            Instance.SetIAPOffer(deficiency);
            AudioController.Play("NotEnough");
        }
    }

    /// <summary>
    /// The 0..3 stat code chosen in CheckUpgrade, read by Upgrade to pick which stat to buy.
    /// </summary>
    [HideInInspector]
    public int activeStats;

    /// <summary>
    /// Checks the upgrade.
    /// </summary>
    /// <param name="i">Index</param>
    public void CheckUpgrade(int i)
    {
        BusUpgrade stats = SaveLoad.data.busStats[currentBus];
        activeStats = i;
        // activeStats is set before the max checks, so a maxed stat still becomes active but opens
        // no dialog.
        if (i == 0 && stats.str >= BalancingLibrary.Instance.strUpgradeCost.Length) return;
        if (i == 1 && stats.spd >= BalancingLibrary.Instance.elseUpgradeCost.Length) return;
        if (i == 2 && stats.hnd >= BalancingLibrary.Instance.elseUpgradeCost.Length) return;
        if (i == 3 && stats.brk >= BalancingLibrary.Instance.elseUpgradeCost.Length) return;
        UpgradeStats(i);
        
    }

    /// <summary>
    /// Upgrades the stats.
    /// </summary>
    /// <param name="i">Index</param>
    void UpgradeStats(int i)
    {
        // Only reached below max level. The level + 1 lookups therefore need each value table to
        // hold at least one more entry than its cost table.
        upgradeConfirmation.SetActive(true);
        BusUpgrade stats = SaveLoad.data.busStats[currentBus];
        int cost = 0;
        switch (i)
        {
            case 0:
                cost = BalancingLibrary.Instance.strUpgradeCost[stats.str];
                float before = (currentMesh == 1) ? BalancingLibrary.Instance.strValue[stats.str] + 1 : BalancingLibrary.Instance.strValue[stats.str];
                float after = (currentMesh == 1) ? BalancingLibrary.Instance.strValue[stats.str + 1] + 1 : BalancingLibrary.Instance.strValue[stats.str + 1];
                beforeValue.text = before.ToString();
                afterValue.text = after.ToString();
                break;
            case 1:
                cost = BalancingLibrary.Instance.elseUpgradeCost[stats.spd];
                beforeValue.text = BalancingLibrary.Instance.spdValue[stats.spd].ToString();
                afterValue.text = BalancingLibrary.Instance.spdValue[stats.spd + 1].ToString();
                break;
            case 2:
                cost = BalancingLibrary.Instance.elseUpgradeCost[stats.hnd];
                beforeValue.text = BalancingLibrary.Instance.handlValue[stats.hnd].ToString();
                afterValue.text = BalancingLibrary.Instance.handlValue[stats.hnd + 1].ToString();
                break;
            case 3:
                cost = BalancingLibrary.Instance.elseUpgradeCost[stats.brk];
                beforeValue.text = BalancingLibrary.Instance.brkValue[stats.brk].ToString();
                afterValue.text = BalancingLibrary.Instance.brkValue[stats.brk + 1].ToString();
                break;
        }
        // Any language other than ENGLISH gets the second phrasing, with the stat name taken from
        // busStatStringInd.
        string upgradeInfo= (LocalizationManager.Localization == Languages.ENGLISH)? "Upgrade this bus " + busStatsString[i] : "Tingkatkan " + busStatStringInd[i] + " bus ini";
        upgradeDescription.text = upgradeInfo;
        // N0 adds group separators and drops decimals, so 15000 shows as 15,000 under an English
        // culture.
        upgradePrice.text = cost.ToString("N0");
        
    }

    /// <summary>
    /// Sets the location.
    /// </summary>
    /// <param name="i">Index</param>
    public void SetLocation(int i)
    {
        // RoadManager reads this back, clamped to 0..2, to choose its road set.
        PlayerPrefs.SetInt("StageID", i);
    }

    /// <summary>
    /// Confirm upgrade.
    /// </summary>
    public void Upgrade()
    {
        // Codes outside 0..3 do nothing.
        switch (activeStats)
        {
            case 0:
                UpdateStr();
                break;
            case 1:
                UpdateSpd();
                break;
            case 2:
                UpdateHnd();
                break;
            case 3:
                UpdateBrk();
                break;
        }
    }

    #endregion

    #region Telolet Lock
    /// <summary>
    /// Updates the telolet lock.
    /// </summary>
    void UpdateTeloletLock()
    {
        // A saved telolet that is not unlocked falls back to 0 for the checkmark; the pref itself
        // is left as it is.
        int telID = PlayerPrefs.GetInt("TeloletID", 0);
        if (!SaveLoad.data.klaksonUnlocked[telID])
        {
            telID = 0;
        }
        // The checkmark is moved under the parent of that telolet's lock and centred with a zero
        // anchored position; ChooseTelolet does the same.
        teloletCheckmark.transform.parent = teloletLock[telID].transform.parent;
        teloletCheckmark.rectTransform.anchoredPosition = Vector2.zero;
        // Loops over klaksonUnlocked, so teloletLock needs at least as many entries.
        for (int i = 0; i < SaveLoad.data.klaksonUnlocked.Count; i++)
        {
            if (SaveLoad.data.klaksonUnlocked[i])
            {
                teloletLock[i].SetActive(false);
            }
            else
            {
                teloletLock[i].SetActive(true);
            }
        }
    }

    /// <summary>
    /// Updates the telolet lock.
    /// </summary>
    /// <param name="id">Identifier.</param>
    /// <param name="b">If set to <c>true</c> b.</param>
    void UpdateTeloletLock(int id, bool b)
    {
        teloletLock[id].SetActive(b);
    }

    /// <summary>
    /// Shows the telolet confirm.
    /// </summary>
    /// <param name="id">Identifier.</param>
    public void ShowTeloletConfirm(int id)
    {
        activeTelolet = id;
        // Shown 1-based, so id 0 reads #1.
        teloletID.text = "#" + (id + 1);
    }

    /// <summary>
    /// Listen the telolet.
    /// </summary>
    public void ListenToTelolet()
    {
        // Previews the telolet opened in the dialog without buying or choosing it.
        AudioManager.Instance.PlayTelolet(activeTelolet);
    }

    /// <summary>
    /// Buies the telolet.
    /// </summary>
    public void BuyTelolet()
    {
        // Every telolet costs 300 coins. A purchase unlocks it, hides its lock, closes the dialog
        // and makes it the chosen one, which also plays it.
        int deficiency = 300 - MemoryManager.Instance.Coin;
        if (MemoryManager.Instance.Coin >= 300)
        {
            SaveLoad.data.klaksonUnlocked[activeTelolet] = true;
            UseCoin(300);
            UpdateTeloletLock(activeTelolet, false);
            teloletConfirm.SetActive(false);
            ChooseTelolet(activeTelolet);
            AndroidBackButtonHandler.ActionButton = quitBtn;
        }
        else
        {
            Instance.SetIAPOffer(deficiency);
            AudioController.Play("NotEnough");
        }
    }

    /// <summary>
    /// Choose the specified telolet.
    /// </summary>
    /// <param name="id">Identifier.</param>
    public void ChooseTelolet(int id)
    {
        // Saved at once; the no-argument UpdateTeloletLock reads it on the next Start.
        PlayerPrefs.SetInt("TeloletID", id);
        teloletCheckmark.transform.parent = teloletLock[id].transform.parent;
        teloletCheckmark.rectTransform.anchoredPosition = Vector2.zero;

        AudioManager.Instance.PlayTelolet(id);
    }
    #endregion

    public void UpdateAdsIAP()
    {
        // With ads removed, the panel is made non-interactive and a note shows instead.
        // UpdateDoubleCoinIAP does the same for the double-coin purchase.
        if (SaveLoad.data.removedAds)
        {
            adsRemovedText.SetActive(true);
            adsCanvas.interactable = false;
        }
        else
        {
            adsRemovedText.SetActive(false);
            adsCanvas.interactable = true;
        }
    }

    public void UpdateDoubleCoinIAP()
    {
        if (SaveLoad.data.multiPlier2X)
        {
            doubleCoinText.SetActive(true);
            doubleCanvas.interactable = false;
        }
        else
        {
            doubleCoinText.SetActive(false);
            doubleCanvas.interactable = true;
        }
    }

    public void SetIAPOffer(int deficiency)
    {
        iapOffer.SetActive(true);
        deficiencyLabel.text = deficiency.ToString();
        // All four tiers are hidden first, so exactly one shows.
        iapGO[0].SetActive(false);
        iapGO[1].SetActive(false);
        iapGO[2].SetActive(false);
        iapGO[3].SetActive(false);
        // Tiers go by shortfall: up to 6000, up to 15000, up to 38000, then anything larger. A
        // shortfall of 7000 shows the second tier.
        if (deficiency <= 6000) iapGO[0].SetActive(true);
        else if (deficiency <= 15000) iapGO[1].SetActive(true);
        else if (deficiency <= 38000) iapGO[2].SetActive(true);
        else iapGO[3].SetActive(true);
        // The current back-button target is kept so SetBackButton can restore it when the offer is
        // dismissed.
        lastBackBtn = AndroidBackButtonHandler.ActionButton;
        AndroidBackButtonHandler.ActionButton = cancelOfferBtn;
    }

    public void SetBackButton()
    {
        AndroidBackButtonHandler.ActionButton = lastBackBtn;
    }



    public void SetMode(int i)
    {
        // Only stores the mode choice, as SetLocation does for the stage.
        PlayerPrefs.SetInt("Mode", i);
    }

    public void ToggleBody()
    {
        int busBody = PlayerPrefs.GetInt("BusBody", 0);
        // Cycles through meshVariation and wraps: with two meshes, 0 becomes 1 and 1 becomes 0.
        busBody = (busBody + 1) % meshVariation.Length;
        bushMesh.mesh = meshVariation[busBody];
        currentMesh = busBody;
        PlayerPrefs.SetInt("BusBody", busBody);
        shdLabel.text = (busBody == 1) ? "DEF" : "SHD";
        // Stats are refreshed because body 1 adds 1 to the fuel tank figure.
        UpdateBusStat();
        // Any body can be shown, but a nonzero body that is not unlocked for this bus gets the
        // lock panel over it.
        if (SaveLoad.data.shdUnlocked[currentBus]||busBody==0) shdLockedGO.SetActive(false);
        else shdLockedGO.SetActive(true);
    }

    public void BuySHD()
    {
        // The SHD body costs 5000 coins and unlocks for currentBus only.
        if (MemoryManager.Instance.Coin >= 5000)
        {
            AudioController.Play("BusBuy");
            SaveLoad.data.shdUnlocked[currentBus] = true;
            shdLockedGO.SetActive(false);
            shdBuyConfirmation.SetActive(false);
            UseCoin(5000);
            AndroidBackButtonHandler.ActionButton = quitBtn;
        }
        else
        {
            int deficiency = 5000 - MemoryManager.Instance.Coin;
            Instance.SetIAPOffer(deficiency);
            AudioController.Play("NotEnough");
        }
    }

    public void GoToFacebook()
    {
        Application.OpenURL("https://social.example/studio.page/");
    }
}
