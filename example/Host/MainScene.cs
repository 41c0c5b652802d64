using UnityEngine;

// The main scene, built in code the way Unity would load it: every object and its fields first,
// then Awake. Each part builds its objects, then links the fields that point into other parts.
public static partial class MainScene
{
    // The stage as the camera frames it: CameraScript sizes a 16:9 view to 24.9 by 14 units with
    // its bottom edge at y -1.5.
    public const float FloorTop = 0f;
    public const float WaterLine = -0.5f;
    public const float WorldBottom = -12f;
    public const float WorldTop = 14f;

    public static GameObject managers, level, penguin, bear, mainCamera;
    public static Transform canvas;

    public static void Build()
    {
        Managers();
        Level();
        Player();
        Ui();
        LinkLevel();
        LinkPlayer();
        LinkUi();
    }

    static partial void Level();
    static partial void Player();
    static partial void Ui();
    static partial void LinkLevel();
    static partial void LinkPlayer();
    static partial void LinkUi();

    // The persistent managers, on the object GameController keeps with DontDestroyOnLoad; a reload
    // of the scene destroys the new copy.
    public static void Managers()
    {
        managers = Make.Obj("GameController", null, typeof(StoredData), typeof(GameController), typeof(EasyMobileInit),
            typeof(AudioSource), typeof(AudioController), typeof(StatContoller), typeof(ChallengeController),
            typeof(PenguinItemPurchase), typeof(PowerUpUpgrader), typeof(GoldPurchaseController), typeof(DailyRewards));
        managers.GetComponent<EasyMobileInit>().purchaseConfirmed = Make.Sound("PurchaseConfirmed");
        managers.GetComponent<GoldPurchaseController>().purchaseConfirmed = Make.Sound("PurchaseConfirmed");
        var audio = managers.GetComponent<AudioController>();
        audio.MenuBackground = Make.Sound("MenuMusic", 60);
        audio.GameBackground = Make.Sound("GameMusic", 60);
        audio.CaveBackground = Make.Sound("CaveMusic", 60);
        var challenges = managers.GetComponent<ChallengeController>();
        challenges.myCoin = Make.Art("ChallengeCoin");
        challenges.myEgg = Make.Art("ChallengeEgg");
        challenges.myFinal = Make.Sound("ChallengeDone");
        var shop = managers.GetComponent<PenguinItemPurchase>();
        shop.hatSprites = Make.Arts("Hat", (int)PenguinItemPurchase.HatTypes.SIZE);
        shop.bodySprites = Make.Arts("Body", (int)PenguinItemPurchase.BodyTypes.SIZE);
        shop.feetSprites = Make.Arts("Feet", (int)PenguinItemPurchase.FeetTypes.SIZE);
        shop.capeSprites = Make.Arts("Cape", (int)PenguinItemPurchase.CapeTypes.SIZE);
    }
}
