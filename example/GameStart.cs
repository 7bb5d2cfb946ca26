// The start: does Unity's part for the game. It builds the Splash, Menu and Game scenes as objects,
// fills their inspector fields, wires their buttons, runs the frame loop and takes typed commands in
// place of touches (see README.md).
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using GoogleMobileAds.Api;
using Quavedex;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using VeltaRo;
using Object = UnityEngine.Object;

public static class GameStart
{
    /// <summary>
    /// Runs the game headless from standard input. Each non-blank line that does not start with #
    /// is echoed after "&gt; " and then the reply from Run is printed. When input ends, the quit
    /// command runs, which raises Application.quitting and ends the process.
    /// </summary>
    public static void Main()
    {
        // Application.Quit raises quitting, so this handler makes the "quit" command end the
        // process with exit code 0, both when typed and when Main runs it at the end of input.
        Application.quitting += () => Environment.Exit(0);
        Boot(1);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            // Main drops empty lines here, so Run always gets at least one word and w[0] exists.
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            Console.WriteLine(Run(line));
        }
        Run("quit");
    }

    /// <summary>Seeds Random, registers the scenes and loads the splash.</summary>
    public static void Boot(int seed)
    {
        // The same seed gives the same Random sequence, so a script of commands replays the same
        // way each time it is run with seed 1.
        UnityEngine.Random.InitState(seed);
        // The numbers given here are the indices that LoadScene calls use: 0 is Splash, 1 is Menu
        // and 2 is Game, so scenes.LoadScene(2) builds BuildGame's objects.
        SceneManager.Register(0, "Splash", BuildSplash);
        SceneManager.Register(1, "Menu", BuildMenu);
        SceneManager.Register(2, "Game", BuildGame);
        SceneManager.LoadScene(0);
        // One EngineLoop.Step runs straight after the splash loads, before the first command is
        // read.
        EngineLoop.Step();
    }

    /// <summary>
    /// Parses one command of space-separated words. The verb comes first, and most verbs take an
    /// object name second, which Find resolves. wait, tilt and focus take a number or on/off in
    /// that place, so they skip the lookup. Verbs that break out of the switch get one
    /// EngineLoop.Step and reply "ok". tilt, wait, show, quit, failures and unknown verbs return
    /// their own text with no extra step.
    /// </summary>
    public static string Run(string command)
    {
        // Runs of spaces are collapsed. For example, "hit  Pantura0Car 1 0" gives the five words
        // hit, Pantura0Car, 1, 0 and 0... more exactly the four words hit, Pantura0Car, 1 and 0.
        string[] w = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        GameObject target = w.Length > 1 && w[0] != "wait" && w[0] != "tilt" && w[0] != "focus" ? Find(w[1]) : null;
        // A name that matches no object stops the command here, so no case below gets a null
        // target when a second word was given.
        if (w.Length > 1 && target == null && w[0] != "wait" && w[0] != "tilt" && w[0] != "focus") return "no object " + w[1];
        switch (w[0])
        {
            case "tap":
                var button = target.GetComponent<Button>();
                // A tap is refused when the object has no Button, is hidden in the hierarchy, is
                // not interactable, or is Covered. The reply names the object that was refused.
                if (button == null || !button.gameObject.activeInHierarchy || !button.interactable || Covered(target)) return target.name + " can't be tapped";
                // Invoking onClick runs the persistent listeners that Btn, Wire and the Build
                // methods attached.
                button.onClick.Invoke();
                break;
            // press and release only flip UIInput.isPressed. value then moves by sensitivity times
            // deltaTime each frame. At the default sensitivity of 3, gas takes about 0.33 s of
            // waiting to reach 1 and the same time to fall back after release.
            case "press":
                target.GetComponent<UIInput>().OnPointerDown(new PointerEventData());
                break;
            case "release":
                target.GetComponent<UIInput>().OnPointerUp(new PointerEventData());
                break;
            case "tilt":
                // Only the x axis is set; y and z are zero. For example, "tilt -0.5" gives (-0.5,
                // 0, 0).
                Input.acceleration = new Vector3(Number(w[1]), 0f, 0f);
                return "tilt " + w[1];
            case "back":
                // The Escape key press is simulated; the Step after the switch is when scripts can
                // read it.
                Input.PressKey(KeyCode.Escape);
                break;
            case "hit":
                var bus = PlayerController._Instance.gameObject;
                // A normal is used only when both w[2] and w[3] are given. "hit X 1 0" gives (1,
                // 0, 0), while "hit X 1" falls back to (0, 0, -1).
                var normal = w.Length > 3 ? new Vector3(Number(w[2]), 0f, Number(w[3])) : new Vector3(0f, 0f, -1f);
                bus.SendMessage("OnCollisionEnter", new Collision(target, normal));
                // Each side gets the other object, and the target sees the reversed normal. With
                // normal (1, 0, 0), the bus gets (1, 0, 0) and the target gets (-1, 0, 0).
                target.SendMessage("OnCollisionEnter", new Collision(bus, -normal));
                // Contact lasts w[4] seconds when a fifth word is given, otherwise one
                // EngineLoop.step. The exit messages follow only after that time, so stay-time
                // logic sees the contact.
                EngineLoop.Run(w.Length > 4 ? Number(w[4]) : EngineLoop.step);
                bus.SendMessage("OnCollisionExit", new Collision(target, normal));
                target.SendMessage("OnCollisionExit", new Collision(bus, -normal));
                break;
            case "enter":
            case "exit":
                // Triggers pair two named objects. For example, "enter salip Pantura0Car" sends
                // the trigger message to salip and to the car, each with the other's Collider.
                var other = Find(w[2]);
                if (other == null) return "no object " + w[2];
                string message = w[0] == "enter" ? "OnTriggerEnter" : "OnTriggerExit";
                // ColliderOf may add a Collider to the other object, and that collider stays on
                // the object after the command.
                target.SendMessage(message, ColliderOf(other));
                other.SendMessage(message, ColliderOf(target));
                break;
            case "wait":
                // The reply says the loop ran for the given seconds. No extra Step follows,
                // because wait returns early.
                EngineLoop.Run(Number(w[1]));
                return "waited " + w[1] + " s";
            case "show":
                return Show(target);
            case "focus":
                // Only the exact word "on" sends true; any other word sends false.
                EngineLoop.Broadcast("OnApplicationFocus", w[1] == "on");
                break;
            case "quit":
                Application.Quit();
                return "quit";
            default:
                return "unknown command " + w[0];
        }
        EngineLoop.Step();
        return "ok";
    }

    /// <summary>An object by its name, else by the start of it; active objects first.</summary>
    public static GameObject Find(string name)
    {
        var all = EngineLoop.Objects;
        return all.FirstOrDefault(o => o.name == name && o.activeInHierarchy) ?? all.FirstOrDefault(o => o.name == name)
            ?? all.FirstOrDefault(o => o.name.StartsWith(name) && o.activeInHierarchy) ?? all.FirstOrDefault(o => o.name.StartsWith(name));
    }

    /// <summary>The scene's panels, topmost first: while one is open, it takes every touch.</summary>
    static GameObject[] panels = { };

    /// <summary>A button is covered by an active lock on it (a child button), or by an open panel it is not on.</summary>
    static bool Covered(GameObject go)
    {
        // A lock is an active child that holds a Button. ChooseTelolet3 counts as covered while
        // its child teloletLock3 is active.
        if (EngineLoop.Objects.Any(o => o.transform.parent == go.transform && o.activeInHierarchy && o.GetComponent<Button>() != null)) return true;
        var top = panels.FirstOrDefault(p => p != null && p.activeInHierarchy);
        if (top == null) return false;
        // Walks up through the button's ancestors. A button anywhere inside the topmost open panel
        // stays tappable, and every button outside it is covered.
        for (var t = go.transform; t != null; t = t.parent) if (t == top.transform) return false;
        return true;
    }

    static string Show(GameObject go)
    {
        string s = go.name + (go.activeInHierarchy ? " active" : " inactive") + " at " + go.transform.position;
        var text = go.GetComponent<Text>();
        if (text != null) s += " text \"" + text.text + "\"";
        var image = go.GetComponent<Image>();
        // Formatting uses the invariant culture: 0.5 prints "0.5", 1 prints "1" and 0.333 prints
        // "0.33".
        if (image != null) s += " fill " + image.fillAmount.ToString("0.##", CultureInfo.InvariantCulture) + " sprite " + (image.sprite == null ? "none" : image.sprite.name);
        var button = go.GetComponent<Button>();
        if (button != null) s += " interactable " + button.interactable;
        var audio = go.GetComponent<AudioSource>();
        if (audio != null) s += " clip " + (audio.clip == null ? "none" : audio.clip.name) + " playing " + audio.isPlaying;
        return s;
    }

    /// <summary>
    /// With the invariant culture, "0.5" reads the same on any machine locale. A word that is not a
    /// number makes float.Parse throw.
    /// </summary>
    static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    /// <summary>
    /// Trigger handlers always receive a Collider. One is added to an object that had none.
    /// </summary>
    static Collider ColliderOf(GameObject go) { return go.GetComponent<Collider>() ?? go.AddComponent<Collider>(); }

    static GameObject Make(string name, Transform parent = null, bool active = true)
    {
        var go = new GameObject(name);
        // The parent is set before localPosition, so the zero position is relative to that parent.
        go.transform.parent = parent;
        go.transform.localPosition = Vector3.zero;
        go.SetActive(active);
        return go;
    }

    static T Add<T>(string name, Transform parent = null, bool active = true) where T : Component
    {
        return Make(name, parent, active).AddComponent<T>();
    }

    static T Asset<T>(string name) where T : Object, new()
    {
        // Builds a bare asset that carries only its name. Show reports that name for sprites and
        // clips.
        return new T { name = name };
    }

    /// <summary>A button wired as the scene wires it: the listener stays when scripts clear theirs.</summary>
    static Button Btn(string name, Transform parent, UnityAction call, bool active = true)
    {
        var button = Add<Button>(name, parent, active);
        // A null call leaves onClick empty. This is used for buttons whose attached scripts handle
        // the tap themselves.
        if (call != null) button.onClick.AddPersistentListener(call);
        return button;
    }

    /// <summary>
    /// Turns an object that Fill already made, such as lockedGO or a price Text, into a tappable
    /// button.
    /// </summary>
    static Button Wire(GameObject go, UnityAction call)
    {
        var button = go.AddComponent<Button>();
        button.onClick.AddPersistentListener(call);
        return button;
    }

    /// <summary>What a close button does: hides the panel and makes next the back key's target.</summary>
    static UnityAction Close(GameObject panel, AndroidBackButtonHandler back, Button next)
    {
        return () => { panel.SetActive(false); back.RegisterActionButton(next); };
    }

    /// <summary>Gives a dialog its close button and returns what opens it: the dialog shows and its close button takes the back key.</summary>
    static UnityAction Dialog(GameObject dialog, AndroidBackButtonHandler back, Button quit)
    {
        // The close button is named from the dialog's name with its first letter capitalised:
        // teloletConfirm gives closeTeloletConfirm. The button is a child of the dialog, so
        // Covered lets it be tapped while the dialog is on top.
        var close = Btn("close" + char.ToUpper(dialog.name[0]) + dialog.name.Substring(1), dialog.transform, Close(dialog, back, quit));
        return () => { dialog.SetActive(true); back.RegisterActionButton(close); };
    }

    /// <summary>
    /// Fills a script's empty inspector fields that hold a GameObject, Transform or built-in
    /// component with a new object named after the field; the named ones start switched off.
    /// </summary>
    static T Fill<T>(T script, Transform parent, params string[] inactive) where T : Component
    {
        // Only public instance fields are examined. MonoBehaviour fields and array fields stay
        // null here and are set by hand afterwards.
        foreach (var f in script.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            // Fields that are already set are kept. This is why BuildGame assigns touchInput and
            // the inputs before calling Fill.
            if (f.GetValue(script) != null) continue;
            var type = f.FieldType;
            bool active = !inactive.Contains(f.Name);
            // Each new object is a child of parent and takes the field's name, so Find can reach
            // it by that name.
            if (type == typeof(GameObject)) f.SetValue(script, Make(f.Name, parent, active));
            else if (type == typeof(Transform)) f.SetValue(script, Make(f.Name, parent, active).transform);
            else if (typeof(Component).IsAssignableFrom(type) && !typeof(MonoBehaviour).IsAssignableFrom(type)) f.SetValue(script, Make(f.Name, parent, active).AddComponent(type));
        }
        return script;
    }

    static void BuildSplash()
    {
        var splash = Add<SplashManager>("SplashManager");
        // The end of the splash animation lets the menu come in.
        splash.Invoke("LoadScene", 2f);
    }

    static void BuildMenu()
    {
        Add<MemoryManager>("MemoryManager");
        var audio = Make("AudioManager");
        var music = audio.AddComponent<AudioSource>();
        music.clip = Asset<AudioClip>("MenuMusic");
        music.loop = true;
        music.playOnAwake = false; // AudioManager plays it.
        // AudioManager.Start plays or stops this source according to the stored "Music" value.
        audio.AddComponent<AudioManager>().music = music;
        string[] sounds = { "BtnClick", "NotEnough", "BusUpgrade", "Upgrade", "BusBuy", "UseCoin", "GetCoin", "Brake", "AfterBrake", "Crash", "Explode", "Scratch", "BorderCrash", "Fuel", "TakeOver" };
        // There are 15 Sfx items and 10 Telolet items, named Tel_1 to Tel_10. These match
        // PlayTelolet's "Tel_" + (id + 1) for horn ids 0 to 9.
        audio.AddComponent<AudioController>().items = sounds.Select(id => new AudioController.AudioItem { id = id, category = "Sfx", clip = Asset<AudioClip>(id) })
            .Concat(Enumerable.Range(1, 10).Select(i => new AudioController.AudioItem { id = "Tel_" + i, category = "Telolet", clip = Asset<AudioClip>("Tel_" + i) })).ToArray();

        var admob = Add<AdMobController>("AdMobController");
        admob.bannerAdUnitID = "banner-unit";
        admob.interstitialAdUnitId = "interstitial-unit";
        admob.testDeviceID = "test-device";
        admob.interstitialLimit = 3;
        admob.adPosition = AdPosition.Bottom;
        Add<UnityAdsManager>("UnityAdsManager").gameId = "unity-ads-game";
        Add<GooglePlayGameServices>("GooglePlayGameServices");
        Add<NotificationManager>("NotificationManager");
        Add<BalancingLibrary>("BalancingLibrary");
        var localization = Add<LocalizationManager>("LocalizationManager");
        var scenes = Add<SceneNavigationManager>("SceneNavigationManager");
        var iap = Add<IAPManager>("IAPManager");
        // iapGO i, built below, buys productID[i], so the array needs at least four entries.
        iap.productID = new[] { "coinpack_6000", "coinpack_15000", "coinpack_38000", "coinpack_82000" };
        var connection = Add<CheckInternetConnection>("CheckInternetConnection");
        connection.address = "http://localhost/";
        connection.debug = Add<Text>("debug");

        var canvas = Make("Canvas").transform;
        // The named fields start inactive, so dialogs, offers and lock objects stay hidden until
        // UIMenuManager switches them on.
        var menu = Fill(Add<UIMenuManager>("UIMenuManager", canvas), canvas,
            "buyConfirmation", "upgradeConfirmation", "teloletConfirm", "iapOffer", "shdBuyConfirmation", "newBus", "lockedGO", "shdLockedGO", "doubleCoinText", "adsRemovedText");
        menu.meshVariation = new[] { Asset<Mesh>("BodyDefault"), Asset<Mesh>("BodySHD") };
        menu.busMaterial = Enumerable.Range(0, 5).Select(i => Asset<Material>("Bus" + i)).ToArray();
        var back = Add<AndroidBackButtonHandler>("AndroidBackButtonHandler");
        back.defaultButton = menu.quitBtn;
        // iapOffer comes first, so while it is open only its children can be tapped, even when a
        // confirmation is open too.
        panels = new[] { menu.iapOffer, menu.buyConfirmation, menu.upgradeConfirmation, menu.teloletConfirm, menu.shdBuyConfirmation };
        var openTelolet = Dialog(menu.teloletConfirm, back, menu.quitBtn);
        menu.teloletLock = new GameObject[10];
        for (int i = 0; i < 10; i++)
        {
            // The loop variable is copied so each lambda keeps its own index. Without the copy,
            // every slot would see 10 once the loop ends.
            int id = i;
            var slot = Btn("ChooseTelolet" + i, canvas, () => menu.ChooseTelolet(id));
            // The lock is a child of its slot, so Covered blocks the slot while the lock is
            // active. Tapping the lock loads that horn's confirm and then opens the dialog.
            menu.teloletLock[i] = Btn("teloletLock" + i, slot.transform, () => { menu.ShowTeloletConfirm(id); openTelolet(); }).gameObject;
            menu.teloletLock[i].AddComponent<ButtonBuy>().price = 300;
        }
        menu.iapGO = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            int id = i;
            // The offers start inactive inside iapOffer. A tap starts the store purchase for the
            // matching product id and passes iap.PurchaseProduct as the callback.
            var offer = Btn("iapGO" + i, menu.iapOffer.transform, () => Store.InitiatePurchase(iap.productID[id], iap.PurchaseProduct), false).gameObject;
            var label = offer.AddComponent<IAPButton>();
            label.productId = i;
            label.priceLabel = Add<Text>("priceLabel" + i, offer.transform);
            menu.iapGO[i] = offer;
        }
        // Moving the cancel button inside iapOffer keeps it tappable while the offer covers the
        // screen.
        menu.cancelOfferBtn.transform.parent = menu.iapOffer.transform;
        menu.cancelOfferBtn.onClick.AddPersistentListener(() => { menu.iapOffer.SetActive(false); menu.SetBackButton(); });
        menu.nextBtn.onClick.AddPersistentListener(menu.NextBus);
        menu.prevBtn.onClick.AddPersistentListener(menu.PrevBus);
        menu.quitBtn.onClick.AddPersistentListener(scenes.Quit);
        // The buy and upgrade buttons check the coins as they open their dialog.
        Wire(menu.lockedGO, Dialog(menu.buyConfirmation, back, menu.quitBtn));
        // The lock opens buyConfirmation, and the BuyBus button inside that dialog is what buys
        // the bus.
        menu.lockedGO.AddComponent<ButtonBuy>().price = 10000;
        Btn("BuyBus", menu.buyConfirmation.transform, menu.BuyBus);
        Wire(menu.shdButton, menu.ToggleBody);
        Wire(menu.shdLockedGO, Dialog(menu.shdBuyConfirmation, back, menu.quitBtn));
        menu.shdLockedGO.AddComponent<ButtonBuy>().price = 5000;
        Btn("BuySHD", menu.shdBuyConfirmation.transform, menu.BuySHD);
        // The price of each stat (fuel tank, top speed, handling, brake) opens its upgrade; a maxed stat hides it.
        var openUpgrade = Dialog(menu.upgradeConfirmation, back, menu.quitBtn);
        // The index order here sets the stat number: 0 is str, 1 is spd, 2 is hnd and 3 is brk.
        // CheckUpgrade(stat) runs before the dialog opens.
        var prices = new[] { menu.strPrice, menu.spdPrice, menu.hndPrice, menu.brkPrice };
        for (int i = 0; i < 4; i++)
        {
            int stat = i;
            Wire(prices[i], () => { menu.CheckUpgrade(stat); openUpgrade(); }).gameObject.AddComponent<ButtonUpgrade>();
        }
        Btn("Upgrade", menu.upgradeConfirmation.transform, menu.Upgrade);
        Btn("ListenToTelolet", menu.teloletConfirm.transform, menu.ListenToTelolet);
        Btn("BuyTelolet", menu.teloletConfirm.transform, menu.BuyTelolet);
        // This makes SetMode0 to SetMode2 and SetLocation0 to SetLocation2, each passing its own
        // copied index.
        for (int i = 0; i < 3; i++)
        {
            int choice = i;
            Btn("SetMode" + i, canvas, () => menu.SetMode(choice));
            Btn("SetLocation" + i, canvas, () => menu.SetLocation(choice));
        }
        // The name ends in 2 because it loads build index 2, the Game scene.
        var play = Btn("LoadScene2", canvas, () => scenes.LoadScene(2));
        // Each label gets two strings, one per language that LocalizationManager switches between.
        Add<LocalizedText>("playLabel", play.transform).localizedText = new[] { "PLAY", "MAIN" };
        Add<LocalizedText>("garageLabel", canvas).localizedText = new[] { "GARAGE", "GARASI" };
        Btn("GoToFacebook", canvas, menu.GoToFacebook);

        // The gift button and its badge start off; FreeGift switches them on when a gift is due.
        var gift = Fill(Add<FreeGift>("FreeGift", canvas), canvas, "bonusCoinAnimation", "notif");
        gift.giftBtn.interactable = false;
        gift.coinAmount = 250;
        gift.giftBtn.onClick.AddPersistentListener(gift.RedeemGift);

        var sound = Btn("ButtonSound", canvas, null).gameObject.AddComponent<ButtonSound>();
        sound.soundImg = Add<Image>("soundImg", sound.transform);
        sound.soundSprite = new[] { Asset<Sprite>("SoundOff"), Asset<Sprite>("SoundOn") };
        var musicButton = Btn("ButtonMusic", canvas, null).gameObject.AddComponent<ButtonMusic>();
        musicButton.musicImg = Add<Image>("musicImg", musicButton.transform);
        musicButton.musicSprite = new[] { Asset<Sprite>("MusicOff"), Asset<Sprite>("MusicOn") };
        Btn("ButtonSteer", canvas, null).gameObject.AddComponent<ButtonSteer>().steerLabel = Add<Text>("steerLabel", canvas);
        var language = Btn("ButtonLocalization", canvas, localization.ToggleLocalization).gameObject.AddComponent<ButtonLocalization>();
        language.langImg = Add<Image>("langImg", language.transform);
        language.langSprite = new[] { Asset<Sprite>("LangEnglish"), Asset<Sprite>("LangIndonesian") };
        // This has to come after the SetMode loop, because Find needs SetMode2 to exist. newGO
        // starts inactive under the badge.
        var badge = Find("SetMode2").AddComponent<ButtonNew>();
        badge.prefsKey = "NewTwoWay";
        badge.newGO = Make("newGO", badge.transform, false);
    }

    static void BuildGame()
    {
        Add<BalancingLibrary>("BalancingLibrary");
        var scenes = Add<SceneNavigationManager>("SceneNavigationManager");
        Add<VehicleManager>("VehicleManager");
        var score = Add<ScoreManager>("ScoreManager");
        score.highspeedThreshold = 70f;
        score.teloletSpeedThreshold = 40;

        var canvas = Make("Canvas").transform;
        var ui = Add<UIManager>("UIManager", canvas);
        // Both input roots are set before Fill, so Fill keeps them. Switching a root off hides
        // every input under it.
        ui.touchInput = Make("touchInput", canvas);
        ui.accelInput = Make("accelInput", canvas);
        ui.gasInput = Add<UIInput>("gasInput", ui.touchInput.transform);
        ui.brakeInput = Add<UIInput>("brakeInput", ui.touchInput.transform);
        ui.leftInput = Add<UIInput>("leftInput", ui.touchInput.transform);
        ui.rightInput = Add<UIInput>("rightInput", ui.touchInput.transform);
        ui.gasInput2 = Add<UIInput>("gasInput2", ui.accelInput.transform);
        ui.brakeInput2 = Add<UIInput>("brakeInput2", ui.accelInput.transform);
        // The popups and labels named here start inactive.
        Fill(ui, canvas, "gameoverPopup", "ratePopup", "doubleOffer", "newHighscore", "barrelImage", "oppositeLabel", "oppositeScoreLabel");
        var back = Add<AndroidBackButtonHandler>("AndroidBackButtonHandler");
        // The double-coin offer has priority over the rate prompt, and both over game over, for
        // Covered.
        panels = new[] { ui.doubleOffer, ui.ratePopup, ui.gameoverPopup };
        // Each of these labels is placed under a parent that starts inactive, so it stays hidden
        // until that parent is switched on.
        ui.timingLabel.transform.parent = Make("timingPanel", canvas, false).transform;
        ui.timerImage.transform.parent = Make("timerBar", canvas, false).transform;
        ui.oppositeMoneyLabel.transform.parent = Make("oppositeMoney", canvas, false).transform;
        // The garage button sits inside gameoverPopup so it can still be tapped while that popup
        // is the top panel.
        ui.garageButton.transform.parent = ui.gameoverPopup.transform;
        ui.garageButton.onClick.AddPersistentListener(() => scenes.LoadScene(1));
        Btn("LoadScene2", ui.gameoverPopup.transform, () => scenes.LoadScene(2));
        ui.laterButton.transform.parent = ui.ratePopup.transform;
        // Closing the rate prompt or the double-coin offer hands the back key to garageButton.
        var closeRate = Close(ui.ratePopup, back, ui.garageButton);
        // The prompt closes first, then NeverRate runs.
        ui.laterButton.onClick.AddPersistentListener(() => { closeRate(); ui.NeverRate(); });
        Btn("GiveRate", ui.ratePopup.transform, () => { closeRate(); ui.GiveRate(); });
        var closeOffer = Close(ui.doubleOffer, back, ui.garageButton);
        ui.doubleButton.transform.parent = ui.doubleOffer.transform;
        // In this wiring, both offer buttons only close the offer and pass the back key on.
        ui.doubleButton.onClick.AddPersistentListener(closeOffer);
        ui.cancelOfferButton.transform.parent = ui.doubleOffer.transform;
        ui.cancelOfferButton.onClick.AddPersistentListener(closeOffer);
        Btn("ToggleHonk", canvas, () => ui.ToggleHonk(true));
        var pause = Btn("SetPause", canvas, ui.SetPause);
        Btn("Resume", canvas, ui.Resume);

        var tutorial = Add<TutorialManager>("TutorialManager", canvas);
        tutorial.tutorialPanel = Make("tutorialPanel", canvas);
        Btn("FinishTutorial", tutorial.tutorialPanel.transform, tutorial.FinishTutorial);

        // BonusCoinInfo starts inactive. Its OnEnable schedules Hide after showTime seconds.
        var bonus = Add<BonusCoinInfo>("bonusInfo", null, false);
        bonus.value = Add<Text>("value", bonus.transform);
        // The barrel starts inactive and is handed to GameManager below. It floats between y 1 and
        // 1.5 and has a trigger collider.
        var fuel = Make("fuelBarrel", null, false);
        fuel.transform.position = new Vector3(0f, 1f, 0f);
        fuel.AddComponent<Collider>().isTrigger = true;
        var floating = fuel.AddComponent<FloatingItem>();
        floating.speed = 1f;
        floating.yPointPos = new[] { 1f, 1.5f };
        fuel.AddComponent<RotatingItem>().rotationSpeed = new Vector3(0f, 2f, 0f);
        fuel.AddComponent<FuelObject>().floatItem = floating;

        // GameManager settles the bus body in Start before the bus reads it.
        var game = Add<GameManager>("GameManager");
        var bus = Make("bus");
        bus.tag = "Player";
        // x = -2 is one of the four lanes in xSpawnPosition.
        bus.transform.position = new Vector3(-2f, 0f, 0f);
        bus.AddComponent<Collider>();
        // Five gear limits give totalGears 4. handling gives one value per gear, five in all.
        var car = Vehicle(bus, 15f, new[] { 20f, 40f, 60f, 80f, 999f }, new[] { 0.1f, 0.08f, 0.06f, 0.05f, 0.04f });
        var engine = bus.AddComponent<AudioSource>();
        engine.clip = Asset<AudioClip>("Engine");
        engine.loop = true;
        var player = bus.AddComponent<PlayerController>();
        player.brake = Make("brake", bus.transform).transform;
        player.healthBar = Add<Image>("healthBar", Make("healthBarPanel", canvas, false).transform);
        player.healthAnim = Add<Animator>("healthAnim", canvas);
        var body = Make("body", bus.transform);
        // The bumper has a solid collider, while salip and takeOver use trigger colliders. All
        // three are children of the bus, so they move with it.
        var bumper = Add<BumperCollider>("bumper", bus.transform);
        bumper.player = player;
        bumper.gameObject.AddComponent<Collider>();
        var salip = Add<SalipManager>("salip", bus.transform);
        salip.car = car;
        salip.bonusInfo = bonus;
        salip.gameObject.AddComponent<Collider>().isTrigger = true;
        var takeOver = Add<TakeOver>("takeOver", bus.transform);
        takeOver.car = car;
        takeOver.gameObject.AddComponent<Collider>().isTrigger = true;
        var kidSpawn = Make("kidSpawn", bus.transform).transform;
        // This point sits 150 units ahead of the bus on local z. KidManager spawns kid groups
        // there.
        kidSpawn.localPosition = new Vector3(0f, 0f, 150f);

        game.busFilter = body.AddComponent<MeshFilter>();
        game.busRenderer = body.AddComponent<MeshRenderer>();
        game.meshVariation = new[] { Asset<Mesh>("BodyDefault"), Asset<Mesh>("BodySHD") };
        game.busMaterial = Enumerable.Range(0, 5).Select(i => Asset<Material>("Bus" + i)).ToArray();
        game.fuelBarrel = fuel;
        game.xSpawnPosition = new System.Collections.Generic.List<float> { -6f, -2f, 2f, 6f };

        var follow = Add<CameraFollow>("cameraRig");
        follow.transform.position = new Vector3(-2f, 5f, -10f);
        follow.speed = 5f;
        follow.offset = new Vector3[3];
        // Three cameras start inactive under the rig. The offsets stay at the zero vector.
        follow.cam = Enumerable.Range(0, 3).Select(i => Make("cam" + i, follow.transform, false)).ToArray();
        follow.camID = Add<Text>("camID", canvas);
        Btn("ToggleCam", canvas, follow.ToggleCam);

        var limits = Add<Follow>("limits");
        limits.target = bus.transform;
        limits.speed = 50f;
        // The limits object starts 40 units behind the bus and follows it at speed 50. Its
        // children carry the Limit and TeloletLimit tags on trigger colliders.
        limits.transform.position = new Vector3(-2f, 0f, -40f);
        foreach (var tag in new[] { "Limit", "TeloletLimit" })
        {
            var limit = Make(tag, limits.transform);
            limit.tag = tag;
            limit.AddComponent<Collider>().isTrigger = true;
        }

        var kids = Add<KidManager>("KidManager");
        kids.spawnTransform = kidSpawn;
        kids.prefab = new[] { KidGroup("KidGroupA"), KidGroup("KidGroupB") };

        var roads = Add<RoadManager>("RoadManager");
        roads.amount = 5;
        // Each road set holds two segments. addRoads holds one special segment per location, in
        // the order Pantura, Kampoeng, Cipali.
        roads.panturaRoads = new[] { Road("Pantura0"), Road("Pantura1") };
        roads.kampoengRoads = new[] { Road("Kampoeng0"), Road("Kampoeng1") };
        roads.cipaliRoads = new[] { Road("Cipali0"), Road("Cipali1") };
        roads.addRoads = new[] { Road("PanturaSpecial"), Road("KampoengSpecial"), Road("CipaliSpecial") };

        // With no panel open, the back key targets the pause button.
        back.defaultButton = pause;
    }

    static CarControl Vehicle(GameObject go, float acceleration, float[] changeGearLimit, float[] handling)
    {
        var car = go.AddComponent<CarControl>();
        car.chassis = Make("chassis", go.transform);
        car.brakeLampLeft = Make("brakeLampLeft", car.chassis.transform, false);
        car.brakeLampRight = Make("brakeLampRight", car.chassis.transform, false);
        car.acceleration = acceleration;
        // One fewer gear than limits: the bus's five limits give 4, and traffic's single limit
        // gives 0.
        car.totalGears = changeGearLimit.Length - 1;
        car.changeGearLimit = changeGearLimit;
        car.handling = handling;
        return car;
    }

    static KidGroup KidGroup(string name)
    {
        // Each group starts inactive. It has a trigger collider, an AudioSource with three clips
        // and three kids, and each kid has an Animator.
        var group = Add<KidGroup>(name, null, false);
        group.gameObject.AddComponent<Collider>().isTrigger = true;
        group.audio = group.gameObject.AddComponent<AudioSource>();
        group.clip = new[] { Asset<AudioClip>("KidsWaiting"), Asset<AudioClip>("KidsCalling"), Asset<AudioClip>("KidsCheer") };
        group.kids = Enumerable.Range(0, 3).Select(i =>
        {
            var kid = Add<KidController>("kid" + i, group.transform);
            kid.anim = kid.gameObject.AddComponent<Animator>();
            return kid;
        }).ToList();
        return group;
    }

    /// <summary>A road segment prefab: a car in each direction's lane, a Pertamina truck and the separator.</summary>
    static RoadClass Road(string name)
    {
        // The segment root starts inactive and has a trigger collider. The separator's collider is
        // solid. The three vehicles sit at local z 60, 100 and 140: two in the x = -6 lane and one
        // in the x = 6 lane.
        var road = Add<RoadClass>(name, null, false);
        road.gameObject.AddComponent<Collider>().isTrigger = true;
        var separator = Make("Separator", road.transform);
        separator.tag = "Separator";
        separator.AddComponent<Collider>();
        Traffic(name + "Car", road.transform, new Vector3(-6f, 0f, 60f));
        Traffic(name + "Oncoming", road.transform, new Vector3(6f, 0f, 100f));
        Traffic(name + "Pertamina", road.transform, new Vector3(-6f, 0f, 140f));
        return road;
    }

    static void Traffic(string name, Transform road, Vector3 position)
    {
        var vehicle = Make(name, road);
        vehicle.tag = "Vehicle";
        vehicle.transform.localPosition = position;
        vehicle.AddComponent<Collider>();
        var car = Vehicle(vehicle, 0f, new[] { 999f }, new[] { 0f });
        // Setting min and max speed to 40 along with speed 40 and acceleration 0 keeps traffic at
        // a constant speed.
        car.minSpeed = car.maxSpeed = 40;
        car.speed = 40f;
        // The side child is tagged Vehicle like its parent but uses a trigger collider, so passing
        // close to a vehicle can be sensed without contact.
        var side = Make(name + "Side", vehicle.transform);
        side.tag = "Vehicle";
        side.AddComponent<Collider>().isTrigger = true;
    }
}
