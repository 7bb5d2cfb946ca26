using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using VeltaRo;
using Xunit;

public class MenuTests : GameTest
{
    /// <summary>
    /// The constructor has already booted and waited. Resetting and booting again without the wait
    /// leaves the splash up and no menu manager yet; the 2.1-second wait then reaches the menu.
    /// </summary>
    [Fact]
    public void FirstStartGoesFromSplashToMenuAndKeepsTheSave()
    {
        EngineLoop.Reset();
        GameStart.Boot(1);
        Assert.True(Active("SplashManager"));
        Assert.True(UIMenuManager.Instance == null);
        Do("wait 2.1");
        // A new save has zero coins and shows bus 0, whose labels read strength 3 and speed 75.
        // Horn 0 is open and horn 1 locked.
        Assert.Equal("0", Text("coinLabel"));
        Assert.Equal("0", Text("highscoreTimer"));
        Assert.Equal("3", Text("strLabel"));
        Assert.Equal("75", Text("spdLabel"));
        Assert.False(Active("lockedGO"));
        Assert.False(Active("teloletLock0"));
        Assert.True(Active("teloletLock1"));

        // Taking the gift and restarting proves the 250 coins were saved. The save holds five
        // buses with only the first unlocked, and horn 0 unlocked with nine others locked.
        Do("tap giftBtn");
        Restart();
        Assert.Equal("250", Text("coinLabel"));
        Assert.Equal(new[] { true, false, false, false, false }, SaveLoad.data.unlocked);
        Assert.True(SaveLoad.data.klaksonUnlocked[0]);
        Assert.Equal(9, SaveLoad.data.klaksonUnlocked.Count(b => !b));
    }

    [Fact]
    public void BrowsingBusesMovesTheArrowsAndDropsTheNewBadgeAtTheLastBus()
    {
        // At bus 0 the previous arrow is disabled. One tap forward reaches bus 1, which is locked
        // and enables the previous arrow.
        Assert.False(Get<Button>("prevBtn").interactable);
        Assert.True(Active("newBus"));
        Do("tap nextBtn");
        Assert.True(Active("lockedGO"));
        Assert.True(Get<Button>("prevBtn").interactable);
        // Three more taps reach bus 4, the last one. That disables the next arrow and drops the
        // new-bus badge. The badge stays hidden after restart, and the menu opens on bus 0 again.
        Do("tap nextBtn", "tap nextBtn", "tap nextBtn");
        Assert.Equal("Bus4", Get<MeshRenderer>("busRenderer").material.name);
        Assert.False(Get<Button>("nextBtn").interactable);
        Assert.False(Active("newBus"));
        Do("tap prevBtn");
        Assert.True(Get<Button>("nextBtn").interactable);
        Restart();
        Assert.False(Active("newBus"));
        Assert.Equal(0, UIMenuManager.Instance.currentBus);

        // The locked bus 3 stays chosen in the settings; the road drives bus 0 with its stats.
        SaveLoad.data.busStats[3].spd = 3;
        Drive(1);
        // maxSpeed 75 matches bus 0's level-0 speed label, so bus 3's raised speed level has no
        // effect on this run.
        Assert.Equal(0, PlayerController._Instance.busID);
        Assert.Equal(75, Bus.maxSpeed);
    }

    [Fact]
    public void BuyingABusTakesTenThousandCoinsElseOffersThePackForTheShortfall()
    {
        // With 0 coins, tapping bus 1's lock opens both the buy dialog and the coin-pack offer,
        // with the whole 10000 price as shortfall. For that shortfall pack 1 shows, not pack 0.
        Do("tap nextBtn", "tap lockedGO");
        Assert.True(Active("buyConfirmation"));
        Assert.True(Active("iapOffer"));
        Assert.Equal("10000", Text("deficiencyLabel"));
        Assert.True(Active("iapGO1"));
        Assert.False(Active("iapGO0"));
        // Back closes only the offer and leaves the buy dialog open, so BuyBus can be tapped once
        // the coins are set.
        Do("back");
        Assert.False(Active("iapOffer"));

        // Exactly 10000 coins buy the bus and leave 0.
        Coins = 10000;
        Do("tap BuyBus");
        Assert.True(SaveLoad.data.unlocked[1]);
        Assert.False(Active("lockedGO"));
        Assert.Equal("0", Text("coinLabel"));
    }

    [Fact]
    public void UpgradingShowsTheDialogAndRaisesTheLevel()
    {
        // Brake level 4 is the top level. The save is written before Restart so that the menu
        // reloads it, shows the max badge and makes the brake price untappable.
        SaveLoad.data.busStats[0].brk = 4;
        SaveLoad.Save();
        Restart();
        Assert.True(Active("brkMax"));
        Assert.Equal("brkPrice can't be tapped", Do("tap brkPrice"));
        Assert.False(Active("upgradeConfirmation"));

        // 600 coins pay the 500 speed upgrade from level 0 to 1. That lifts the speed from 75 to
        // 80 and leaves 100.
        Coins = 600;
        Do("tap spdPrice");
        Assert.Equal("75", Text("beforeValue"));
        Assert.Equal("80", Text("afterValue"));
        Assert.Equal("500", Text("upgradePrice"));
        Do("tap Upgrade");
        Assert.Equal(1, SaveLoad.data.busStats[0].spd);
        Assert.Equal("100", Text("coinLabel"));
        Assert.Equal("80", Text("spdLabel"));
        Assert.False(Active("upgradeConfirmation"));

        // The next speed upgrade costs 1000, since 100 coins fall 900 short, so the offer opens
        // over the dialog and blocks its Upgrade button. After the offer is cancelled, Upgrade
        // opens the offer again and the level stays 1.
        Do("tap spdPrice");
        Assert.True(Active("iapOffer"));
        Assert.Equal("900", Text("deficiencyLabel"));
        Assert.Equal("Upgrade can't be tapped", Do("tap Upgrade"));
        Do("tap cancelOfferBtn", "tap Upgrade");
        Assert.True(Active("iapOffer"));
        Assert.Equal(1, SaveLoad.data.busStats[0].spd);
    }

    [Fact]
    public void ExactlyEnoughCoinsPayAndOneLessOpensTheOfferWithAShortfallOfOne()
    {
        // 500 is the level-0 speed price. Opening the dialog with exactly that much plays the
        // upgrade sound, plays no NotEnough sound and opens no offer. 499 opens the offer with a
        // shortfall of 1.
        Coins = 500;
        Do("tap spdPrice");
        Assert.Contains("Sound BusUpgrade", output.ToString());
        Assert.DoesNotContain("NotEnough", output.ToString());
        Assert.False(Active("iapOffer"));
        Coins = 499;
        Do("back", "tap spdPrice");
        Assert.True(Active("iapOffer"));
        Assert.Equal("1", Text("deficiencyLabel"));

        Do("tap cancelOfferBtn", "back");
        // Horn 2 costs 300 and is checked the same way at 300 and 299, with back closing its
        // dialog in between.
        Coins = 300;
        Do("tap teloletLock2");
        Assert.False(Active("iapOffer"));
        Coins = 299;
        Do("back");
        Do("tap teloletLock2");
        Assert.True(Active("iapOffer"));
        Assert.Equal("1", Text("deficiencyLabel"));
    }

    [Fact]
    public void TheShdBodySwitchesIsBoughtForFiveThousandAndAddsAFuelTank()
    {
        // The SHD body shows strength 4, one more than the default 3, but it is still locked. A
        // run therefore keeps the default body and max health 3.
        Do("tap shdButton");
        Assert.Equal("DEF", Text("shdLabel"));
        Assert.Equal("4", Text("strLabel"));
        Assert.True(Active("shdLockedGO"));
        Drive(0);
        Assert.Equal(3f, PlayerController._Instance.maxHealth);
        Assert.Equal("BodyDefault", Get<MeshFilter>("body").mesh.name);

        Restart();
        // 5000 coins buy the body and leave 0. The next run has max health 4 and the SHD mesh.
        Coins = 5000;
        Do("tap shdButton", "tap shdLockedGO", "tap BuySHD");
        Assert.True(SaveLoad.data.shdUnlocked[0]);
        Assert.False(Active("shdLockedGO"));
        Assert.Equal(0, Coins);

        Drive(0);
        Assert.Equal(4f, PlayerController._Instance.maxHealth);
        Assert.Equal("BodySHD", Get<MeshFilter>("body").mesh.name);
    }

    [Fact]
    public void AHornIsHeardBoughtChosenAndHonkedOnTheRoad()
    {
        // A locked horn can't be chosen. Its lock opens the offer, which is cancelled so the
        // dialog's listen button can be used. Horn index 3 is shown as #4 and heard as Tel_4.
        Assert.Equal("ChooseTelolet3 can't be tapped", Do("tap ChooseTelolet3"));
        Do("tap teloletLock3", "tap cancelOfferBtn", "tap ListenToTelolet");
        Assert.Equal("#4", Text("teloletID"));
        Assert.Contains("Sound Tel_4", output.ToString());
        // 300 coins unlock horn 3 and move the checkmark under its choose button. Choosing 0 and
        // then 3 again leaves horn 3 selected for the run.
        Coins = 300;
        Do("tap BuyTelolet");
        Assert.False(Active("teloletLock3"));
        Assert.Same(GameStart.Find("ChooseTelolet3").transform, Get<Image>("teloletCheckmark").transform.parent);
        Do("tap ChooseTelolet0");
        Assert.Same(GameStart.Find("ChooseTelolet0").transform, Get<Image>("teloletCheckmark").transform.parent);
        Do("tap ChooseTelolet3");

        Drive(1);
        Do("tap ToggleHonk");
        // On the road the honk plays the chosen horn at volume 1, and it is the last line printed.
        Assert.EndsWith("Sound Tel_4 volume 1", output.ToString().TrimEnd());
    }

    [Fact]
    public void TheFreeGiftGivesCoinsCountsDownRemindsAndComesBackAfterThreeHours()
    {
        // The notif badge marks a gift that can be taken. Taking it pays 250 and starts a
        // three-hour countdown, one second down after the wait, and sets reminder 0.
        Assert.True(Active("notif"));
        Do("tap giftBtn", "wait 1");
        Assert.Equal(250, Coins);
        Assert.Equal("02:59:59", Text("countDown"));
        Assert.False(Get<Button>("giftBtn").interactable);
        Assert.False(Active("notif"));
        Assert.StartsWith("Koin gratis", LocalNotification.scheduled[0]);
        Restart();
        // After restart the cooldown still holds: the button can't be tapped and no second 250 is
        // paid.
        Assert.Equal("giftBtn can't be tapped", Do("tap giftBtn"));
        Assert.False(Active("notif"));
        Assert.Equal(250, Coins);

        // Backdating the saved time by exactly three hours ends the cooldown, so AMBIL shows and
        // the button is enabled.
        PlayerPrefs.SetString("FreeGift", DateTime.Now.AddHours(-3).ToString());
        Restart();
        Assert.Equal("AMBIL", Text("countDown"));
        Assert.True(Get<Button>("giftBtn").interactable);
    }

    [Fact]
    public void CoinPacksShowCatalogPricesAndOnlyAReportedPurchaseCredits()
    {
        string[] prices = { "$0.99", "$1.99", "$4.99", "$9.99" };
        // The shortfalls sit at the pack edges. 6000 fits pack 0, 6001 needs pack 1, 15001 pack 2
        // and 38001 pack 3, against pack sizes of 6000, 15000, 38000 and 82000. Prices come from
        // the catalog file.
        int[] shortfalls = { 6000, 6001, 15001, 38001 };
        for (int i = 0; i < 4; i++)
        {
            UIMenuManager.Instance.SetIAPOffer(shortfalls[i]);
            Do("wait 0.02");
            Assert.True(Active("iapGO" + i));
            Assert.Equal(prices[i], Text("priceLabel" + i));
        }

        Do("tap iapGO3", "wait 5");
        Assert.Equal(0, Coins);
        Assert.Contains("not completed", output.ToString());

        int[] packs = { 6000, 15000, 38000, 82000 };
        // The store flag is static and shared with later tests. The finally resets it even when an
        // assertion fails.
        Store.paid = true;
        try
        {
            for (int i = 0; i < 4; i++)
            {
                int before = Coins;
                UIMenuManager.Instance.SetIAPOffer(shortfalls[i]);
                Do("tap iapGO" + i);
                // Each reported purchase adds its pack's coins, so the four packs give 6000 +
                // 15000 + 38000 + 82000 = 141000.
                Assert.Equal(before + packs[i], Coins);
            }
        }
        finally
        {
            Store.paid = false;
        }
        // A purchase of an id that is not in the catalog leaves the total at 141000, and the coin
        // label agrees.
        Get<IAPManager>("IAPManager").PurchaseProduct(new Product("unknown"));
        Assert.Equal(141000, Coins);
        Assert.Equal("141000", Text("coinLabel"));
    }

    [Fact]
    public void SoundAndMusicSwitchOffAndMuteTheEngineAndKids()
    {
        // Both switches store 0 under their keys, read here with a default of 1, and stop the menu
        // music.
        Do("tap ButtonSound", "tap ButtonMusic");
        Assert.Equal("SoundOff", Get<Image>("soundImg").sprite.name);
        Assert.Equal("MusicOff", Get<Image>("musicImg").sprite.name);
        Assert.Equal(0, PlayerPrefs.GetInt("Sound", 1));
        Assert.Equal(0, PlayerPrefs.GetInt("Music", 1));
        Assert.False(Get<AudioSource>("AudioManager").isPlaying);

        Drive(1);
        // After 10.1 seconds a kid group has come. With sound off, the engine and the kids sit at
        // volume 0 and the honk prints no Tel_1.
        Do("wait 10.1", "tap ToggleHonk");
        Assert.Equal(0f, Get<AudioSource>("bus").volume);
        Assert.Equal(0f, Get<AudioSource>("KidGroup").volume);
        Assert.DoesNotContain("Sound Tel_1", output.ToString());

        Do("tap SetPause");
        // Turning sound on again while paused restores the engine to 0.6, compared to three
        // decimals, and the kids to 1.
        AudioManager.Instance.ToggleSound();
        Assert.Equal(0.6f, Get<AudioSource>("bus").volume, 3);
        Assert.Equal(1f, Get<AudioSource>("KidGroup").volume);
    }

    [Fact]
    public void TheSteeringMethodChoosesTouchButtonsOrTilt()
    {
        Assert.Equal("TOMBOL", Text("steerLabel"));
        Do("tap ButtonSteer");
        Assert.Equal("TILT", Text("steerLabel"));

        // With tilt chosen, the run shows the tilt controls and not the touch buttons.
        Drive(1);
        Assert.False(Active("touchInput"));
        Assert.True(Active("accelInput"));
        // A tilt of 0.2 gives a steering input of 0.6, while a tilt of 0.02 gives exactly 0.
        Do("press gasInput2", "tilt 0.2", "wait 1");
        Assert.Equal(0.6f, Bus.horizontalInput, 3);
        Assert.True(Bus.speed > 0f);
        Do("tilt 0.02", "wait 0.1");
        Assert.Equal(0f, Bus.horizontalInput);
    }

    [Fact]
    public void TheLanguageSwitchesLabelsTextsAndReminders()
    {
        Assert.Equal("MAIN", Text("playLabel"));
        // The language switch turns MAIN into PLAY and TOMBOL into TOUCH, and the flag sprite
        // shows English.
        Do("tap ButtonLocalization");
        Assert.Equal("PLAY", Text("playLabel"));
        Assert.Equal("TOUCH", Text("steerLabel"));
        Assert.Equal("LangEnglish", Get<Image>("langImg").sprite.name);
        // The upgrade description follows the language too. By the time focus is lost, reminder 0
        // for the gift and reminder 4 for the kids both hold English text.
        Do("tap giftBtn", "tap strPrice");
        Assert.Equal("Upgrade this bus [Fuel Tank]", Text("upgradeDescription"));
        Do("focus off");
        Assert.StartsWith("Free coin are waiting for you.", LocalNotification.scheduled[0]);
        Assert.EndsWith("The kids are waiting for your telolet. Let's give it to them now!", LocalNotification.scheduled[4]);
    }

    [Fact]
    public void ModeAndStageSetTheRulesUiAndRoad()
    {
        // Mode 2 on stage 2 is two-way, with a health bar, no timer and Cipali roads. Mode 1 on
        // stage 1 is rush, with a timer and five Kampoeng roads.
        Drive(2, 2);
        Assert.Equal(eGameMode.TWO_WAY, GameManager.MODE);
        Assert.True(Active("healthBarPanel"));
        Assert.False(Active("timerBar"));
        Assert.All(ActiveRoads(), r => Assert.StartsWith("Cipali", r.name));

        Restart();
        Drive(1, 1);
        Assert.Equal(eGameMode.RUSH, GameManager.MODE);
        Assert.False(Active("healthBarPanel"));
        Assert.True(Active("timerBar"));
        Assert.All(ActiveRoads(), r => Assert.StartsWith("Kampoeng", r.name));
        Assert.Equal(5, ActiveRoads().Length);
    }

    [Fact]
    public void TheNewBadgeShowsUntilTheButtonIsFirstTapped()
    {
        // The first tap on mode 2 hides the badge, and it stays hidden after restart, so that tap
        // is stored.
        Assert.True(Active("newGO"));
        Do("tap SetMode2");
        Assert.False(Active("newGO"));
        Restart();
        Assert.False(Active("newGO"));
    }

    [Fact]
    public void TheBackKeyTapsTheActionButtonWhichQuitsAndFacebookOpensItsPage()
    {
        Do("tap GoToFacebook");
        Assert.Contains("OpenURL https://social.example/studio.page/", output.ToString());

        // The handler on Application.quitting records the quit. It is removed in finally so that
        // it does not outlive the test.
        bool quit = false;
        Action onQuit = () => quit = true;
        Application.quitting += onQuit;
        try
        {
            Do("tap shdButton");
            // With 0 coins each opener brings up its dialog and an offer together. One back closes
            // the offer, and a second back closes the dialog.
            foreach (var (opener, dialog) in new[] { ("teloletLock1", "teloletConfirm"), ("spdPrice", "upgradeConfirmation"), ("shdLockedGO", "shdBuyConfirmation") })
            {
                Do("tap " + opener, "back");
                Assert.False(Active("iapOffer"));
                Assert.True(Active(dialog));
                Do("back");
                Assert.False(Active(dialog));
            }
            // The bus dialog is closed with its own button instead. With every dialog gone, back
            // reaches the quit action, and only then does quitting fire.
            Do("tap nextBtn", "tap lockedGO", "tap cancelOfferBtn", "tap closeBuyConfirmation");
            Assert.False(Active("buyConfirmation"));
            Assert.False(quit);
            Do("back");
        }
        finally
        {
            Application.quitting -= onQuit;
        }
        Assert.True(quit);
    }
}
