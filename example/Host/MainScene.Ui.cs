/*
 * Builds the screen-space canvas and every UI object, then wires the level object's UIController
 * and TutorialController to them. Ui runs first: it makes the frost overlays, seven sliding panels
 * and their buttons, then the daily reward, tutorial, message box and fade, which come after the
 * panels so they sit on top of them. Button actions call through UiControl and UiTutorial, which
 * look the level object up each time a button is pressed, so a level only has to exist by the
 * first tap. LinkUi runs later and hands the panels, the fade, the tap sound and the tutorial
 * parts to those controllers, and picks the tutorial's obstacle from the level's obstacle list.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// The canvas and every UI element: the seven panels UIController switches (each slides down into
// view and up out of it), the overlays that stay on the canvas (frost, daily reward, tutorial box,
// message box, fade), and the UI fields of UIController and TutorialController on the level object.
public static partial class MainScene
{
    /// <summary>
    /// Panels in the order of the names array in Ui; LinkUi assigns them to UIController by the
    /// same indexes.
    /// </summary>
    static UI_Menu[] uiPanels;
    /// <summary>
    /// The full-screen fade made last in Ui, given to UIController as myPanel.
    /// </summary>
    static UI_Effects uiFade;
    static GameObject uiTutorialBox, uiPointer;
    static TextMeshProUGUI uiTutorialText;

    // What each store pack gives, indexed by EasyMobileInit.InAppPurchase.
    static readonly string[] UiPackLabels =
    {
        "10000 gold", "5 golden eggs", "15 golden eggs", "40000 gold, 20 eggs, 2 outfits",
        "120000 gold, 60 eggs, 6 outfits", "No more ads"
    };

    /// <summary>
    /// Fetched from level on every read, so it fails if level is null when a button fires.
    /// </summary>
    static UIController UiControl { get { return level.GetComponent<UIController>(); } }
    static TutorialController UiTutorial { get { return level.GetComponent<TutorialController>(); } }

    /// <summary>
    /// Sets canvas, uiPanels, uiFade and the tutorial fields that LinkUi hands on later.
    /// </summary>
    static partial void Ui()
    {
        // The screen size is read once here; the canvas, panels and fade all take it as their
        // size.
        var screen = new Vector2(Screen.width, Screen.height);
        GameObject root = Make.Ui("Canvas", null, typeof(Canvas));
        canvas = root.transform;
        // A screen-space canvas sits at the screen's centre, so its children's positions are pixels.
        canvas.localPosition = new Vector3(screen.x / 2f, screen.y / 2f, 0f);
        ((RectTransform)canvas).sizeDelta = screen;

        var frost = Make.Ui("FrozenOverlay", canvas).AddComponent<FrozenOverlayController>();
        // Two overlays, Frost0 and Frost1, each starting white with zero alpha, so invisible.
        frost.Overlays = new GameObject[2];
        for (int i = 0; i < frost.Overlays.Length; i++)
        {
            Image overlay = Make.Image("Frost" + i, frost.transform, "FrostOverlay" + i);
            overlay.color = new Color(1f, 1f, 1f, 0f);
            frost.Overlays[i] = overlay.gameObject;
        }

        // Panels slide on unscaled time (the pause menu moves at time scale 0); the end of MoveUp tells
        // UIController the panel is out of view, and a reactivated panel starts again from Hidden.
        RuntimeAnimatorController moves = new RuntimeAnimatorController("Panel")
            .State("Hidden", 1f, loop: true).State("MoveDown", 0.5f).State("Shown", 1f, loop: true).State("MoveUp", 0.5f)
            .When("Hidden", "MoveDown", "MoveDown", true).AtEnd("MoveDown", "Shown")
            .When("MoveDown", "MoveUp", "MoveUp", true).When("Shown", "MoveUp", "MoveUp", true)
            .When("MoveUp", "MoveDown", "MoveDown", true)
            .Key("Hidden", 0f, "AnimationFinished", false).Key("MoveUp", 0f, "AnimationFinished", false)
            .Key("MoveUp", 1f, "AnimationFinished", true);
        // Index order matters: 0 is the menu, 1 the game, up to 6 settings, as LinkUi and the code
        // below use them.
        string[] names = { "MenuUI", "GameUI", "DeathUI", "PauseUI", "MyPenguinUI", "StoreUI", "SettingUI" };
        uiPanels = new UI_Menu[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            GameObject panel = Make.Ui(names[i], canvas, typeof(Animator), typeof(UI_Menu));
            ((RectTransform)panel.transform).sizeDelta = screen;
            Animator animator = Make.Animated(panel, moves);
            animator.updateMode = AnimatorUpdateMode.UnscaledTime;
            // Every panel starts inactive; UIController switches them on.
            panel.SetActive(false);
            uiPanels[i] = panel.GetComponent<UI_Menu>();
        }

        Transform menu = uiPanels[0].transform;
        // Each action goes through UiControl, so the controller is looked up only when the button
        // is pressed.
        UiButton("Play", menu, () => UiControl.StartGameSequence());
        UiButton("MyPenguin", menu, () => UiControl.ShowMyPenguin());
        UiButton("Store", menu, () => UiControl.ShowStore());
        UiButton("Settings", menu, () => UiControl.ShowSettings());
        UiTotalGold(menu);
        UiChallenge(menu, "ChallengeOne", ChallengeController.BoxIDS.ONE);
        UiChallenge(menu, "ChallengeTwo", ChallengeController.BoxIDS.TWO);

        Transform game = uiPanels[1].transform;
        UiButton("Pause", game, () => UiControl.ShowPauseMenuSequence());
        // The flag tells each UIText which value it shows.
        UiCounter(game, "Distance", "Distance: 0").Distance = true;
        UiCounter(game, "Gold", "0").Coins = true;
        Image oxygen = Make.Image("OxygenBar", game, "OxygenBar");
        oxygen.gameObject.AddComponent<OxygenBar>();
        // The oxygen readout is a child of the bar and starts at "100".
        Make.Text("Oxygen", oxygen.transform, "100");

        Transform death = uiPanels[2].transform;
        UiScore(death);
        UiButton("ReviveGold", death, () => UiControl.UseLifeGold());
        UiButton("ReviveAd", death, () => UiControl.UseLifeAd());
        UiButton("DoubleGold", death, () => UiControl.UseCoinMultiplier());
        UiButton("Home", death, () => UiControl.ResetBackToMenu());
        UiButton("Retry", death, () => UiControl.ResetBackToGame());
        UiButton("MyPenguin", death, () => UiControl.ResetBackToCustomization());

        Transform pause = uiPanels[3].transform;
        UiScore(pause);
        UiButton("Continue", pause, () => UiControl.ContinueGame());
        UiButton("Home", pause, () => UiControl.ResetBackToMenu());
        UiButton("Retry", pause, () => UiControl.ResetBackToGame());

        UiMyPenguin(uiPanels[4].transform);

        Transform store = uiPanels[5].transform;
        UiTotalGold(store);
        // Runs over every pack from COIN_TEARONE to ADFREE_VERSION inclusive; the label is read at
        // (int)pack, so each pack's value must be a valid index into UiPackLabels.
        for (var pack = EasyMobileInit.InAppPurchase.COIN_TEARONE; pack <= EasyMobileInit.InAppPurchase.ADFREE_VERSION; pack++)
        {
            Button b = UiButton("Pack_" + pack, store, null);
            var purchase = b.gameObject.AddComponent<InAppPurchaseController>();
            purchase.type = pack;
            // The button's action is null; the purchase listener is added as a persistent listener
            // on onClick instead.
            UnityEventTools.AddPersistentListener(b.onClick, purchase.Clicked);
            Make.Text(b.name, b.transform, UiPackLabels[(int)pack]);
        }
        // One upgrade button per PowerUps value below SIZE.
        for (var type = (PowerUpUpgrader.PowerUps)0; type < PowerUpUpgrader.PowerUps.SIZE; type++)
        {
            Button b = UiButton("Upgrade_" + type, store, null);
            var upgrade = b.gameObject.AddComponent<PowerUpUpgraderUI>();
            upgrade.myType = type;
            UnityEventTools.AddPersistentListener(b.onClick, upgrade.Activate);
            Make.Text(b.name, b.transform);
        }
        UiButton("Back", store, () => UiControl.ShowMenu());

        Transform settings = uiPanels[6].transform;
        // The AudioController kept across reloads; a reloaded scene's own copy is destroyed.
        var music = UiButton("Music", settings, () => Object.FindObjectOfType<AudioController>().TurnMusicOnOff()).gameObject.AddComponent<MusicBtn>();
        music.MusicOn = Make.Art("MusicOn");
        music.MusicOff = Make.Art("MusicOff");
        UiButton("Tutorial", settings, () => UiTutorial.ReactivateTutorial());
        UiButton("Restore", settings, () => UiControl.RestorePurchase());
        UiButton("Leaderboard", settings, () => UiControl.ShowLeaderboard());
        Make.Text("Stats", settings).gameObject.AddComponent<StatUI>();
        UiButton("Back", settings, () => UiControl.ShowMenu());

        UiDaily();
        UiTutorialParts();
        MessageBox box = UiMessageBox();
        // Must follow the store and outfit builders; searching with true reaches their buttons
        // although the panels are inactive.
        foreach (ItemPurchaseController item in canvas.GetComponentsInChildren<ItemPurchaseController>(true)) item.messageBox = box;
        foreach (PowerUpUpgraderUI upgrade in canvas.GetComponentsInChildren<PowerUpUpgraderUI>(true)) upgrade.messageBox = box;
        // Made last so it is the canvas's final child and draws over everything else.
        Image fade = Make.Image("FadePanel", canvas);
        ((RectTransform)fade.transform).sizeDelta = screen;
        // Never catches taps, so buttons stay usable while it covers them.
        fade.raycastTarget = false;
        uiFade = fade.gameObject.AddComponent<UI_Effects>();
        uiFade.FadePanel = true;
        uiFade.InitialBlack = true;
    }

    /// <summary>
    /// Needs level set; hands the UI objects built in Ui to the level's controllers.
    /// </summary>
    static partial void LinkUi()
    {
        UIController ui = UiControl;
        ui.MenuUI = uiPanels[0];
        ui.GameUI = uiPanels[1];
        ui.DeathUI = uiPanels[2];
        ui.PauseUI = uiPanels[3];
        ui.MyPenguinUI = uiPanels[4];
        ui.StoreUI = uiPanels[5];
        ui.SettingUI = uiPanels[6];
        ui.btnTap = Make.Sound("ButtonTap", 0.2f);
        ui.myPanel = uiFade;

        TutorialController tutorial = UiTutorial;
        tutorial.TutorialBox = uiTutorialBox;
        tutorial.message = uiTutorialText;
        tutorial.Pointer = uiPointer;
        // The jump prompt's obstacle: a level obstacle that trips the penguin.
        foreach (GameObject o in level.GetComponentInChildren<ObstacleInformation>(true).Obstacles)
        {
            ObstacleOptions options = o.GetComponent<ObstacleOptions>();
            if (options != null && options.tripPenguin && !options.checkSlide)
            {
                tutorial.obstacle = o;
                break;
            }
        }
    }

    // A menu button: the tap sound, then its action.
    static Button UiButton(string name, Transform parent, UnityAction action)
    {
        // The tap sound is passed ahead of the action; the action may be null when a component
        // adds its own listener.
        return Make.Button(name, parent, () => UiControl.PlayBtnTap(), action);
    }

    /// <summary>
    /// Gives a text a short scale pop: 0.1 smoothing time and 0.2 strength.
    /// </summary>
    static UI_Effects UiPop(GameObject go)
    {
        var pop = go.AddComponent<UI_Effects>();
        pop.scaleSmoothTime = 0.1f;
        pop.scalePopStrength = 0.2f;
        return pop;
    }

    static void UiTotalGold(Transform panel)
    {
        TextMeshProUGUI gold = Make.Text("TotalGold", panel, "0");
        UiPop(gold.gameObject);
        gold.gameObject.AddComponent<GoldShow>();
    }

    /// <summary>
    /// Returns the UIText so the caller can choose what it counts.
    /// </summary>
    static UIText UiCounter(Transform panel, string name, string text)
    {
        TextMeshProUGUI counter = Make.Text(name, panel, text);
        UiPop(counter.gameObject);
        return counter.gameObject.AddComponent<UIText>();
    }

    static void UiScore(Transform panel)
    {
        var score = Make.Text("Score", panel).gameObject.AddComponent<ScoreShow>();
        score.HighScore = Make.Text("NewRecord", panel, "New record!").gameObject;
        // The record label is hidden until ScoreShow turns it on.
        score.HighScore.SetActive(false);
    }

    /// <summary>
    /// A challenge box is a button carrying a ChallengeUI, with its title, fill bar, progress text
    /// and prize parts as children.
    /// </summary>
    static void UiChallenge(Transform panel, string name, ChallengeController.BoxIDS id)
    {
        Button b = UiButton(name, panel, null);
        var challenge = b.gameObject.AddComponent<ChallengeUI>();
        UnityEventTools.AddPersistentListener(b.onClick, challenge.Clicked);
        challenge.myID = id;
        challenge.titleText = Make.Text(name + "Title", b.transform);
        challenge.fillBar = Make.Image(name + "Bar", b.transform, "ChallengeBar");
        challenge.fillBarCounter = Make.Text(name + "Progress", b.transform);
        challenge.prizeImg = Make.Image(name + "PrizeImage", b.transform);
        challenge.prizeText = Make.Text(name + "Prize", b.transform);
        // Only the prize text starts hidden; the prize image stays on.
        challenge.prizeText.gameObject.SetActive(false);
    }

    // The daily reward box: a backdrop that stays on the canvas, its box of three day tiles hidden.
    static void UiDaily()
    {
        GameObject go = Make.Ui("DailyReward", canvas, typeof(Image), typeof(DailyRewardUI));
        // The backdrop's image starts off, so nothing shows until DailyRewardUI acts.
        go.GetComponent<Image>().enabled = false;
        ((RectTransform)go.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
        var daily = go.GetComponent<DailyRewardUI>();
        daily.box = Make.Image("DailyBox", go.transform, "DailyBox").gameObject;
        daily.confirm = Make.Sound("DailyConfirm");
        daily.coinDrop = Make.Sound("CoinDrop");
        Transform box = daily.box.transform;
        // Each day's button gets its tap handler from DailyRewardUI; the prize image comes back
        // through the out field.
        daily.DayOne = UiDay(box, "DayOne", "500 gold", daily.DayOneTap, out daily.DayOnePrize);
        daily.DayTwo = UiDay(box, "DayTwo", "1000 gold", daily.DayTwoTap, out daily.DayTwoPrize);
        daily.DayThree = UiDay(box, "DayThree", "Golden egg", daily.DayThreeTap, out daily.DayThreePrize);
        daily.box.SetActive(false);
    }

    /// <summary>
    /// Returns the button's own image for the tile and gives the prize image, art named like
    /// "DayOnePrize", through prizeImage.
    /// </summary>
    static Image UiDay(Transform box, string name, string prize, UnityAction tap, out Image prizeImage)
    {
        Button b = UiButton(name, box, tap);
        Make.Text(name, b.transform, prize);
        prizeImage = Make.Image(name + "Prize", b.transform, name + "Prize");
        return b.GetComponent<Image>();
    }

    // The tutorial's box with its message and OK, and the pointer (a world object) it spawns.
    static void UiTutorialParts()
    {
        // The box starts hidden with its text and OK button already inside it.
        uiTutorialBox = Make.Image("TutorialBox", canvas, "TutorialBox").gameObject;
        uiTutorialText = Make.Text("TutorialMessage", uiTutorialBox.transform);
        UiButton("TutorialOK", uiTutorialBox.transform, () => UiTutorial.Accepted());
        uiTutorialBox.SetActive(false);

        // One tap-effect prefab, shared by the pointer's mover.
        GameObject tapEffect = Make.Prefab("TapEffect", go => go.AddComponent<ParticleSystem>());
        uiPointer = Make.Prefab("TutorialPointer", go =>
        {
            Make.Drawn(go, "TutorialPointer", 1f, 1.5f);
            var mover = go.AddComponent<PointerMover>();
            mover.clickPart = tapEffect;
            // The fingertip point sits up and left of the pointer's centre.
            mover.partPos = Make.Obj("Fingertip", go.transform, new Vector3(-0.3f, 0.7f, 0f)).transform;
        });
    }

    // The message box; its Yes, No and Close buttons get their listeners from MessageBox itself.
    static MessageBox UiMessageBox()
    {
        // A full-screen backdrop with its image off, holding the window that carries the message
        // parts.
        GameObject go = Make.Ui("MessageBox", canvas, typeof(Image), typeof(MessageBox));
        go.GetComponent<Image>().enabled = false;
        ((RectTransform)go.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
        var box = go.GetComponent<MessageBox>();
        Transform window = Make.Image("MessageWindow", go.transform, "MessageWindow").transform;
        box.messageBox = window.gameObject;
        box.imageMessage = Make.Image("MessageImage", window);
        box.imageMessage.enabled = false;
        box.messageTextObj = Make.Text("MessageText", window).gameObject;
        box.priceTextObj = Make.Text("MessagePrice", window).gameObject;
        box.acceptTextObj = Make.Button("Yes", window).gameObject;
        box.declineTextObj = Make.Button("No", window).gameObject;
        box.closeObj = Make.Button("Close", window).gameObject;
        // Everything starts hidden, the window itself included, so the box shows nothing until
        // MessageBox opens it.
        foreach (GameObject o in new[] { box.priceTextObj, box.acceptTextObj, box.declineTextObj, box.closeObj, box.messageBox })
            o.SetActive(false);
        return box;
    }

    // The outfit page: gold, the preview penguin, a tile per outfit, the golden egg and sharing.
    static void UiMyPenguin(Transform panel)
    {
        // Preview parts take a regular art name; the cape and hat take null, so they start without
        // an image.
        UiTotalGold(panel);
        Transform preview = Make.Image("Preview", panel, "PenguinPreview").transform;
        MyPenguinSkinChangerUI body = UiPreviewPart(preview, "PreviewBody", "PenguinBody");
        body.Body = true;
        MyPenguinSkinChangerUI cape = UiPreviewPart(preview, "PreviewCape", null);
        cape.Cape = true;
        MyPenguinSkinChangerUI hat = UiPreviewPart(preview, "PreviewHat", null);
        hat.Hat = true;
        // Every hat gets the same offset; for example with three hats the array is three copies of
        // (0, 120).
        hat.HatPositions = UiPositions((int)PenguinItemPurchase.HatTypes.SIZE, new Vector2(0f, 120f));
        MyPenguinSkinChangerUI rightFoot = UiPreviewPart(preview, "PreviewFootRight", "PenguinFeet");
        MyPenguinSkinChangerUI leftFoot = UiPreviewPart(preview, "PreviewFootLeft", "PenguinFeet");
        leftFoot.Feet = true;
        // Only the left foot is flagged Feet; it holds the right foot, and every shoe tile drives
        // it.
        leftFoot.otherLeg = rightFoot;
        leftFoot.ShoePositions = UiPositions((int)PenguinItemPurchase.FeetTypes.SIZE, new Vector2(-20f, -120f));

        // Tile art comes from the PenguinItemPurchase on the managers object, read by the enum's
        // value.
        var shop = managers.GetComponent<PenguinItemPurchase>();
        for (var t = (PenguinItemPurchase.HatTypes)0; t < PenguinItemPurchase.HatTypes.SIZE; t++)
        {
            ItemPurchaseController item = UiItem(panel, "Hat_" + t, shop.hatSprites[(int)t], hat);
            item.Hat = true;
            item.myHat = t;
        }
        for (var t = (PenguinItemPurchase.BodyTypes)0; t < PenguinItemPurchase.BodyTypes.SIZE; t++)
        {
            ItemPurchaseController item = UiItem(panel, "Body_" + t, shop.bodySprites[(int)t], body);
            item.Body = true;
            item.myBody = t;
        }
        for (var t = (PenguinItemPurchase.FeetTypes)0; t < PenguinItemPurchase.FeetTypes.SIZE; t++)
        {
            ItemPurchaseController item = UiItem(panel, "Feet_" + t, shop.feetSprites[(int)t], leftFoot);
            item.Feet = true;
            item.myFeet = t;
        }
        for (var t = (PenguinItemPurchase.CapeTypes)0; t < PenguinItemPurchase.CapeTypes.SIZE; t++)
        {
            ItemPurchaseController item = UiItem(panel, "Cape_" + t, shop.capeSprites[(int)t], cape);
            item.Cape = true;
            item.myCape = t;
        }

        UiEgg(panel);

        Button share = UiButton("Share", panel, null);
        var capture = share.gameObject.AddComponent<ShareFunction>();
        UnityEventTools.AddPersistentListener(share.onClick, capture.Clicked);
        // The three marks are panel-local points: top left at (-400, 350), bottom at (-400, -350),
        // right at (400, 350).
        capture.InitialX = UiMark("ShareTopLeft", panel, -400f, 350f);
        capture.Height = UiMark("ShareBottom", panel, -400f, -350f);
        capture.Width = UiMark("ShareRight", panel, 400f, 350f);
        capture.myCanvas = canvas.GetComponent<Canvas>();

        UiButton("Back", panel, () => UiControl.ShowMenu());
    }

    /// <summary>
    /// The image is on only when regular art is named; RegularImage records whatever sprite the
    /// image got.
    /// </summary>
    static MyPenguinSkinChangerUI UiPreviewPart(Transform preview, string name, string regular)
    {
        Image image = Make.Image(name, preview, regular);
        image.enabled = regular != null;
        var part = image.gameObject.AddComponent<MyPenguinSkinChangerUI>();
        part.RegularImage = image.sprite;
        return part;
    }

    /// <summary>
    /// Returns count copies of the same point; a count of zero gives an empty array.
    /// </summary>
    static Vector2[] UiPositions(int count, Vector2 at)
    {
        var list = new Vector2[count];
        for (int i = 0; i < count; i++) list[i] = at;
        return list;
    }

    // A shop tile; its text, named like the tile, shows the price or "Unlocked".
    static ItemPurchaseController UiItem(Transform panel, string name, Sprite image, MyPenguinSkinChangerUI preview)
    {
        Button b = UiButton(name, panel, null);
        // The tile shows the item's art and keeps it as the image it offers.
        b.image.sprite = image;
        var item = b.gameObject.AddComponent<ItemPurchaseController>();
        UnityEventTools.AddPersistentListener(b.onClick, item.Activate);
        item.image = image;
        // Read from the preview, so the preview part must be built before its tiles.
        item.regularImage = preview.RegularImage;
        item.ImageToChange = preview;
        Make.Text(name, b.transform);
        return item;
    }

    // The golden egg: the button falls into view (Fall) while eggs are owned and rests up out of view
    // in a StateTransition state; its shell cracks over taps and opens on coins or an outfit.
    static void UiEgg(Transform panel)
    {
        Button b = Make.Button("Egg", panel);
        // The egg button starts disabled and takes no taps.
        b.enabled = false;
        var egg = b.gameObject.AddComponent<EggController>();
        UnityEventTools.AddPersistentListener(b.onClick, egg.EggTapped);
        // Fall true moves Up to Fall, which runs into Down; Fall false from Fall or Down starts
        // Rise, which ends in Up; panels run on unscaled time here too.
        Make.Animated(b.gameObject, new RuntimeAnimatorController("GoldenEgg")
            .State("Up", 1f, tag: "StateTransition", loop: true).State("Fall", 1f).State("Down", 1f, loop: true).State("Rise", 0.5f)
            .When("Up", "Fall", "Fall", true).AtEnd("Fall", "Down").When("Fall", "Rise", "Fall", false)
            .When("Down", "Rise", "Fall", false).AtEnd("Rise", "Up")).updateMode = AnimatorUpdateMode.UnscaledTime;
        // Four egg arts, the first shown on the whole egg.
        egg.images = Make.Arts("GoldenEgg", 4);
        egg.Egg = Make.Image("GoldenEgg", b.transform).gameObject;
        egg.Egg.GetComponent<Image>().sprite = egg.images[0];
        // The shell's animator starts switched off.
        Make.Animated(egg.Egg, new RuntimeAnimatorController("EggShell").State("Whole", 1f, loop: true).State("ANIM_EggCrack", 0.5f)).enabled = false;
        egg.TapMe = Make.Text("TapMe", b.transform, "Tap me!").gameObject;
        egg.Coin = Make.Image("EggCoin", b.transform, "Coin").gameObject;
        egg.coinText = Make.Text("EggGold", egg.Coin.transform);
        egg.Clothes = Make.Image("EggOutfit", b.transform);
        Make.Text("EggOutfit", egg.Clothes.transform, "New outfit!");
        egg.Crack = Make.Sound("EggCrack");
        egg.Final = Make.Sound("EggOpen");
        // The egg, hint, coin and outfit start hidden.
        foreach (GameObject o in new[] { egg.Egg, egg.TapMe, egg.Coin, egg.Clothes.gameObject }) o.SetActive(false);
    }

    /// <summary>
    /// An empty marker at the given panel-local position, returned as its RectTransform.
    /// </summary>
    static RectTransform UiMark(string name, Transform panel, float x, float y)
    {
        var mark = (RectTransform)Make.Ui(name, panel).transform;
        mark.localPosition = new Vector3(x, y, 0f);
        return mark;
    }
}
