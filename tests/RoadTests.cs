using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using VeltaRo;
using Xunit;

public class RoadTests : GameTest
{
    /// <summary>
    /// Both helpers split the captured output into lines. Count counts the lines that contain the
    /// text; Last takes the final such line and throws when there is none.
    /// </summary>
    private int Count(string text) { return output.ToString().Split('\n').Count(l => l.Contains(text)); }
    private string Last(string text) { return output.ToString().Split('\n').Last(l => l.Contains(text)).TrimEnd(); }

    /// <summary>Twenty seconds of fuel mode, then into the Pertamina truck at full speed.</summary>
    private void CrashRun()
    {
        Drive(0);
        Do("press gasInput", "wait 20", "hit Pantura0Pertamina");
    }

    [Fact]
    public void TheBannerHidesInPlayShowsOnPauseAndGameOverAndEveryThirdGameOverShowsAnInterstitial()
    {
        // Starting a run hides the banner, pause shows it and resume hides it again. Each check
        // reads the newest AdMob or output line.
        Drive(1);
        Assert.Equal("AdMob banner hidden", Last("AdMob"));
        Do("tap SetPause");
        Assert.EndsWith("AdMob banner shown", output.ToString().TrimEnd());
        Do("tap Resume");
        Assert.EndsWith("AdMob banner hidden", output.ToString().TrimEnd());

        Restart();
        // Three game overs are played in a row. The first two show no interstitial; the third
        // opens the rate prompt, and closing it with back lets the one interstitial show.
        CrashRun();
        Assert.True(Active("gameoverPopup"));
        Assert.EndsWith("AdMob banner shown", output.ToString().TrimEnd());
        Do("tap LoadScene2", "wait 0.1");
        // The double-coin offer covers the game-over pop-up; declining it counts no second interstitial.
        Do("press gasInput", "wait 6", "hit Pantura0Pertamina", "tap cancelOfferButton", "tap LoadScene2", "wait 0.1");
        Assert.Equal(0, Count("interstitial shown"));
        Do("press gasInput", "wait 6", "hit Pantura0Pertamina");
        Assert.True(Active("ratePopup"));
        Do("back");
        Assert.Equal(1, Count("interstitial shown"));
    }

    [Fact]
    public void RemovedAdsStopTheBannerAndInterstitialsAndDoubleCoinsDoubleTheRun()
    {
        // Buying ad removal destroys the banner at once. After restart the menu says ads are
        // removed and its ads panel can't be used.
        AdMobController.PurchasedNoAds();
        Assert.EndsWith("AdMob banner destroyed", output.ToString().TrimEnd());
        Restart();
        Assert.True(Active("adsRemovedText"));
        Assert.False(Get<CanvasGroup>("adsCanvas").interactable);
        // The output length is marked so that only what this run prints is searched. Even with the
        // interstitial count set to 1, the game over prints nothing from AdMob.
        int before = output.ToString().Length;
        PlayerPrefs.SetInt("InterstitialCount", 1);
        CrashRun();
        Assert.DoesNotContain("AdMob", output.ToString().Substring(before));
        int single = Coins;
        Assert.True(single > 0);

        EngineLoop.Reset();
        // Deleting the save file before booting again starts the second run from zero coins. The
        // same twenty-second run, played with the doubler, must then pay exactly twice the first.
        System.IO.File.Delete(System.IO.Path.Combine(folder, "telolet.wk"));
        GameStart.Boot(1);
        Do("wait 2.1");
        SaveLoad.data.multiPlier2X = true;
        CrashRun();
        Assert.Equal(2 * single, Coins);
        // The offer that covers the game over is declined before going to the garage, where the
        // doubled-coins text shows.
        Do("tap cancelOfferButton", "tap garageButton", "wait 0.1");
        Assert.True(Active("doubleCoinText"));
    }

    [Fact]
    public void DrivingAcceleratesBrakesSteersShiftsAndTheCameraFollowsAndSwitches()
    {
        Drive(1);
        Assert.True(Get<AudioSource>("bus").isPlaying);
        // Speed takes one acceleration step per physics step, however many scripts read it.
        Do("press gasInput", "wait 1");
        // One second of gas gives a speed of 10 to 15. Six seconds in all reach the top speed of
        // 75 in third gear, with the camera rig past 150 along z.
        Assert.InRange(Bus.speed, 10f, 15f);
        Do("wait 5");
        Assert.Equal(75f, Bus.speed);
        Assert.Equal(3, Bus.currentGear);
        Assert.True(GameStart.Find("cameraRig").transform.position.z > 150f);

        // Braking lights the lamps, drops the speed below 60 and shifts down. Releasing the brake
        // puts the lamps out within 0.1 seconds.
        Do("release gasInput", "press brakeInput", "wait 2");
        Assert.True(Active("brakeLampLeft"));
        Assert.True(Bus.speed < 60f);
        Assert.True(Bus.currentGear < 3);
        Do("release brakeInput", "wait 0.1");
        Assert.False(Active("brakeLampRight"));

        // Holding left for half a second gives a negative input and moves the bus to a lower x.
        float x = Bus.transform.position.x;
        Do("press leftInput", "wait 0.5", "release leftInput");
        Assert.True(Bus.horizontalInput < 0f);
        Assert.True(Bus.transform.position.x < x);

        Assert.True(Active("cam0"));
        // The toggle swaps cam0 for cam1, and the label shows 2, one more than the camera's index.
        Do("tap ToggleCam");
        Assert.True(Active("cam1"));
        Assert.False(Active("cam0"));
        Assert.Equal("2", Text("camID"));
    }

    [Fact]
    public void TheRoadRecyclesAtTheLimitAndLaysASpecialSegmentAtEveryFifteenthSlot()
    {
        // A road leaving the Limit trigger is disabled, and five segments stay active. The
        // farthest lies at 5 × 177.8 = 889 along z.
        Drive(1);
        var first = GameStart.Find("Pantura");
        Do("exit Pantura Limit");
        Assert.False(first.activeSelf);
        Assert.Equal(5, ActiveRoads().Length);
        Assert.Equal(5 * 177.8f, ActiveRoads().Max(o => o.transform.position.z), 1);
        // After eleven recycles in all, a special clone is active at 16 × 177.8 = 2844.8 along z,
        // compared to one decimal.
        for (int i = 0; i < 10; i++) Do("exit Pantura Limit");
        var special = GameStart.Find("PanturaSpecial(Clone)");
        Assert.True(special.activeInHierarchy);
        Assert.Equal(16 * 177.8f, special.transform.position.z, 1);
    }

    [Fact]
    public void NothingIsScoredAndNoKidsComeUntilTheTutorialIsDone()
    {
        // Before the fuel tutorial is done, 11 seconds of gas score no distance and bring no kids
        // past their ten-second arrival. The tank does not drain, and the health bar stays hidden.
        // Finishing the tutorial starts all of these and stores FinishTut.
        Drive(0, 0, false);
        Assert.True(Active("tutorialPanel"));
        Do("press gasInput", "wait 11");
        Assert.Equal(0f, ScoreManager.Distance);
        Assert.Empty(KidManager.Instance.groups);
        Assert.Equal(1f, Get<Image>("healthBar").fillAmount);
        Assert.False(Active("healthBarPanel"));

        Do("tap FinishTutorial", "wait 1");
        Assert.False(Active("tutorialPanel"));
        Assert.True(Active("healthBarPanel"));
        Assert.True(ScoreManager.Distance > 0f);
        Assert.True(PlayerPrefs.HasKey("FinishTut"));
    }

    [Fact]
    public void FuelDrainsABarrelShowsAndRefillsAMissedOneComesAgainAndAnEmptyTankEndsTheRun()
    {
        Drive(0);
        // Three seconds of gas drain the tank below full.
        Do("press gasInput", "wait 3");
        Assert.True(Get<Image>("healthBar").fillAmount < 1f);
        var barrel = GameStart.Find("fuelBarrel(Clone)");
        Assert.False(Active("barrelImage"));
        while (barrel.transform.position.z - Bus.transform.position.z > 250f) Do("wait 0.1");
        Assert.True(Active("barrelImage"));

        float fill = Get<Image>("healthBar").fillAmount;
        // Picking up the barrel raises the fill. The Refill animation is running 1.1 seconds
        // later, and the next barrel lies more than 700 ahead.
        Do("enter fuelBarrel(Clone) bus");
        Assert.True(Get<Image>("healthBar").fillAmount > fill);
        Do("wait 1.1");
        Assert.Equal("Refill", Get<Animator>("healthAnim").state);
        float next = GameStart.Find("fuelBarrel(Clone)").transform.position.z;
        Assert.True(next > Bus.transform.position.z + 700f);

        // A barrel that reaches the Limit trigger unpicked is moved farther ahead, so a missed
        // barrel comes again.
        Do("enter fuelBarrel(Clone) Limit");
        Assert.True(GameStart.Find("fuelBarrel(Clone)").transform.position.z > next);

        // A nearly empty tank runs dry within 0.1 seconds and ends the run.
        PlayerController._Instance.health = 0.0003f;
        Do("wait 0.1");
        Assert.True(Active("gameoverPopup"));
    }

    [Fact]
    public void RushModeEndsWhenTheNinetySecondTimerRunsOut()
    {
        Drive(1);
        // After 45 of the 90 seconds the timer image is half full, to one decimal. Another 45.1
        // seconds pass the end and set the game-over state.
        Do("wait 45");
        Assert.Equal(0.5f, Get<Image>("timerImage").fillAmount, 1);
        Assert.False(Active("gameoverPopup"));
        Do("wait 45.1");
        Assert.True(Active("gameoverPopup"));
        Assert.Equal(eGameState.STATE_OVER, UIManager.GameState);
    }

    [Fact]
    public void TwoWayTrafficComesAtTheBusTheOppositeLanePaysAndAHeadOnHitEndsTheRun()
    {
        Drive(2);
        // In two-way mode the oncoming car drives in reverse toward lower z, while the same-lane
        // car does not.
        var oncoming = GameStart.Find("Pantura0Oncoming").GetComponent<CarControl>();
        float z = oncoming.transform.position.z;
        Do("press gasInput", "wait 6");
        Assert.True(oncoming.isReverse);
        Assert.True(oncoming.transform.position.z < z);
        Assert.False(GameStart.Find("Pantura0Car").GetComponent<CarControl>().isReverse);

        // A pass in the bus's own lane pays single, one in the opposite lane double.
        Bus.transform.position = new Vector3(0.2f, 0f, Bus.transform.position.z);
        // Placing the bus at x 0.2 keeps it in its own lane, so this pass adds 1.
        Do("exit salip Pantura0CarSide");
        Assert.Equal(1, ScoreManager.BonusCoin);
        // Steering right for a second puts the bus past x 1, in the opposite lane. There it gains
        // opposite distance, and the same pass adds 2, for 3 in all.
        Do("press rightInput", "wait 1", "release rightInput", "wait 0.5");
        Assert.True(Bus.transform.position.x > 1f);
        Assert.True(ScoreManager.OppositeDistance > 0f);
        Do("exit salip Pantura0CarSide");
        Assert.Equal(3, ScoreManager.BonusCoin);

        // A head-on hit ends the run. The pop-up shows the opposite-lane money and a total score
        // equal to the distance, duration and opposite scores added.
        Do("hit Pantura0Oncoming");
        Assert.True(Active("gameoverPopup"));
        Assert.True(Active("oppositeMoney"));
        Assert.Equal(ScoreManager.OppositeMoney.ToString(), Text("oppositeMoneyLabel"));
        Assert.Equal(ScoreManager.DistanceScore + ScoreManager.DurationScore + ScoreManager.OppositeScore, int.Parse(Text("totalScoreLabel")));
    }

    [Fact]
    public void CrashesTakeHealthShakeExplodeOrOnlyScratchAndASeparatorSlowsTheBus()
    {
        Drive(2);
        // A hit while the bus stands still only scratches and leaves health at 3.
        Do("hit Pantura0Car");
        Assert.Equal(3f, PlayerController._Instance.health);
        Assert.Contains("Sound Scratch", output.ToString());

        // At top speed, a hit with the arguments 1 0 takes one health, shakes the bar and cuts the
        // speed from 75 to about 60. A second hit half a second later takes nothing.
        Do("press gasInput", "wait 6", "hit Pantura0Car 1 0");
        Assert.Equal(2f, PlayerController._Instance.health);
        Assert.Equal("Shaking", Get<Animator>("healthAnim").state);
        Assert.InRange(Bus.speed, 59f, 62f);
        Do("wait 0.5", "hit Pantura0Car 1 0");
        Assert.Equal(2f, PlayerController._Instance.health);

        // After 1.1 seconds more, a hit counts again: health drops to 1 and speed to 30–40. The
        // last health point goes with an explosion and game over.
        Do("wait 1.1", "hit Pantura0Car");
        Assert.Equal(1f, PlayerController._Instance.health);
        Assert.InRange(Bus.speed, 30f, 40f);
        Do("wait 3", "hit Pantura1Car");
        Assert.Equal(0f, PlayerController._Instance.health);
        Assert.Contains("Sound Explode", output.ToString());
        Assert.True(Active("gameoverPopup"));

        // In fuel mode the tank drains below its last point, and a crash there explodes, at the bus
        // and at its bumper.
        foreach (var bumper in new[] { false, true })
        {
            Restart();
            Drive(0);
            Do("press gasInput", "wait 6");
            // Health is set to 1 and drained for 0.1 seconds, so the tank sits below its last
            // point.
            PlayerController._Instance.health = 1f;
            Do("wait 0.1");
            // The bumper is hit by sending it OnCollisionEnter directly, with a Collision from the
            // car pointing back along z.
            if (bumper) GameStart.Find("bumper").SendMessage("OnCollisionEnter", new Collision(GameStart.Find("Pantura0Car"), new Vector3(0f, 0f, -1f)));
            else Do("hit Pantura0Car");
            // Explosions are counted over the whole output. The crash earlier in this test makes
            // the first one, so the count is 2 after the hit on the bus and 3 after the bumper
            // hit.
            Assert.Equal(bumper ? 3 : 2, Count("Sound Explode"));
            Assert.Equal(eGameState.STATE_OVER, UIManager.GameState);
        }

        Restart();
        Drive(1);
        Do("press gasInput", "wait 6");
        float speed = Bus.speed;
        // A separator hit at speed plays the border crash sound and takes more than 10 off the
        // speed.
        Do("hit Separator 0 -1 1");
        Assert.Contains("Sound BorderCrash", output.ToString());
        Assert.True(Bus.speed < speed - 10f);
    }

    [Fact]
    public void PassingAtSeventyOrMoreGivesBonusCoinsAPopUpAndTheOvertakingSound()
    {
        Drive(1);
        // Two seconds of gas are too slow for a bonus, so the pass pays nothing and plays no
        // overtaking sound.
        Do("press gasInput", "wait 2", "exit salip Pantura0CarSide", "exit takeOver Pantura0CarSide");
        Assert.Equal(0, ScoreManager.BonusCoin);
        Assert.DoesNotContain("TakeOver", output.ToString());

        // After four more seconds the bus is at top speed, and the pass pays 1 and pops up 1. The
        // pop-up is gone 1.1 seconds later. Passing the tanker pays 5, for 6, and one pop-up
        // object is reused.
        Do("wait 4", "exit salip Pantura0CarSide", "exit takeOver Pantura0CarSide");
        Assert.Equal(1, ScoreManager.BonusCoin);
        Assert.Contains("Sound TakeOver", output.ToString());
        Assert.Equal("1", Text("value"));
        Do("wait 1.1");
        Assert.False(Active("bonusInfo(Clone)"));
        Do("exit salip Pantura0PertaminaSide");
        Assert.Equal(6, ScoreManager.BonusCoin);
        Assert.Equal("5", Text("value"));
        Assert.Equal(1, EngineLoop.Objects.Count(o => o.name == "bonusInfo(Clone)"));
    }

    [Fact]
    public void KidsComeEveryTenSecondsAndCheerAtAFastHonkFromAfarOnce()
    {
        Drive(1);
        // Kids arrive after ten seconds and play their waiting sound. Honking then, with the bus
        // standing still, doesn't make them cheer or count.
        Do("wait 10.1");
        var kids = GameStart.Find("KidGroup").GetComponent<KidGroup>();
        Assert.True(kids.audio.isPlaying);
        Assert.Equal("KidsWaiting", kids.audio.clip.name);
        Do("tap ToggleHonk");
        Assert.False(kids.isHappy);
        Assert.Equal(0, ScoreManager.Telolet);

        // After the group enters TeloletLimit, the next group sits at groups[0]. Ten seconds of
        // gas later the honk makes it cheer, with each kid triggered happy and parented to the
        // group, and counts one telolet. A second honk counts nothing more.
        Do("enter KidGroup TeloletLimit", "press gasInput", "wait 10", "tap ToggleHonk");
        kids = KidManager.Instance.groups[0];
        Assert.True(kids.isHappy);
        Assert.Equal("KidsCheer", kids.audio.clip.name);
        Assert.All(kids.kids, k => Assert.Equal("trigHappy", k.anim.lastTrigger));
        Assert.All(kids.kids, k => Assert.Same(kids.transform, k.transform.parent));
        Do("tap ToggleHonk");
        Assert.Equal(1, ScoreManager.Telolet);

        // The same honk after three more seconds of driving leaves the next group unhappy and the
        // count at 1.
        Do("enter KidGroup TeloletLimit", "wait 10");
        kids = KidManager.Instance.groups[0];
        Do("wait 3", "tap ToggleHonk");
        Assert.False(kids.isHappy);
        Assert.Equal(1, ScoreManager.Telolet);
    }

    [Fact]
    public void GameOverShowsResultsCreditsAndSavesCoinsAndOffersDoubleCoinsThenTheRatePrompt()
    {
        CrashRun();
        // After the crash the engine stops and pause can't be tapped. The run's money is added to
        // zero coins, the score becomes the high score, and analytics reports fuel mode with a
        // 0-99 or 100-199 coin bucket.
        Assert.False(Get<AudioSource>("bus").isPlaying);
        Assert.Equal("SetPause can't be tapped", Do("tap SetPause"));
        int total = int.Parse(Text("totalMoneyLabel"));
        Assert.True(total > 0);
        Assert.Equal(total, Coins);
        Assert.Equal(Text("totalScoreLabel"), PlayerPrefs.GetInt("Highscore").ToString());
        Assert.True(Active("newHighscore"));
        Assert.Contains("Analytics GameOver Mode=FUEL, Coins=" + (total < 100 ? "0-99" : "100-199"), output.ToString());
        Assert.False(Active("doubleOffer"));

        // The double offer comes on the second game over and not the first. Doubling adds the
        // run's money again and shows twice the run, after which the button can't be tapped.
        Do("tap LoadScene2", "wait 0.1", "press gasInput", "wait 6", "hit Pantura0Pertamina");
        Assert.True(Active("doubleOffer"));
        int coins = Coins;
        int run = int.Parse(Text("totalMoneyLabel"));
        Do("tap doubleButton");
        Assert.Equal(coins + run, Coins);
        Assert.Equal((2 * run).ToString(), Text("totalMoneyLabel"));
        Assert.False(Active("doubleOffer"));
        Assert.Equal("doubleButton can't be tapped", Do("tap doubleButton"));
        Assert.Equal(coins + run, Coins);
        Assert.True(Active("gameoverPopup"));

        // The third game over shows the rate prompt in place of the pop-up. Back closes it, brings
        // the pop-up back and stores 5 under Rate.
        Do("tap LoadScene2", "wait 0.1", "press gasInput", "wait 6", "hit Pantura0Pertamina");
        Assert.True(Active("ratePopup"));
        Assert.False(Active("gameoverPopup"));
        Do("back");
        Assert.True(Active("gameoverPopup"));
        Assert.Equal(5, PlayerPrefs.GetInt("Rate"));

        // Once the prompt is closed, the back key takes the bus to the garage.
        Do("back", "wait 0.1");
        Assert.Equal(Coins.ToString(), Text("coinLabel"));
        Restart();
        // The third run is driven like the second and earns the same run money. The saved total is
        // therefore coins, plus run from doubling, plus run from the third game.
        Assert.Equal(coins + 2 * run, Coins);
    }

    [Fact]
    public void PauseStopsPlayAndResumeCountsThreeTwoOneGo()
    {
        Drive(1);
        // While paused the bus doesn't move. Resume shows 3, then 2 after one second and GO! after
        // three, and it hides the panel 0.6 seconds later, when the bus is moving again.
        Do("press gasInput", "wait 2", "tap SetPause");
        float z = Bus.transform.position.z;
        Do("wait 1");
        Assert.Equal(z, Bus.transform.position.z);
        Do("tap Resume");
        Assert.Equal("3", Text("timingLabel"));
        Do("wait 1");
        Assert.Equal("2", Text("timingLabel"));
        Do("wait 2");
        Assert.Equal("GO!", Text("timingLabel"));
        Do("wait 0.6");
        Assert.False(Active("timingPanel"));
        Assert.True(Bus.transform.position.z > z);
    }

    [Fact]
    public void GameOverUnlocksAchievementsAndReportsTheModesLeaderboardWhenSignedIn()
    {
        Assert.True(GooglePlayGameServices.LoggedIn);
        SaveLoad.data.busStats[0].spd = 3;
        CrashRun();
        Assert.Contains("ACHIEVEMENT_SPEED_80", GooglePlayGames.PlayGamesPlatform.unlocked);
        Assert.Contains("ACHIEVEMENT_SPEED_100", GooglePlayGames.PlayGamesPlatform.unlocked);
        Assert.Equal(0, GooglePlayGames.PlayGamesPlatform.steps["ACHIEVEMENT_TELOLET_A"]);
        Assert.Equal(int.Parse(Text("totalScoreLabel")), GooglePlayGames.PlayGamesPlatform.best["LEADERBOARD_STORY"]);
        Assert.False(GooglePlayGames.PlayGamesPlatform.best.ContainsKey("LEADERBOARD_RUSH"));
    }

    [Fact]
    public void TheReminderIsSetWhenTheGameLosesFocusOrQuitsAndCancelledOnReturn()
    {
        // Losing focus schedules reminder 4 and regaining focus cancels it. Quitting schedules it
        // again with its default text.
        Do("focus off");
        Assert.True(LocalNotification.scheduled.ContainsKey(4));
        Do("focus on");
        Assert.False(LocalNotification.scheduled.ContainsKey(4));
        Do("quit");
        Assert.StartsWith("Om telolet om!!!", LocalNotification.scheduled[4]);
    }
}
